/// <summary>
/// Generic delegates taking five and six inputs, contravariant in every parameter and covariant in
/// the result.
/// </summary>
public delegate TResult Func<in T1, in T2, in T3, in T4, in T5, out TResult>(T1 p1, T2 p2, T3 p3, T4 p4, T5 p5);

public delegate TResult Func<in T1, in T2, in T3, in T4, in T5, in T6, out TResult>(T1 p1, T2 p2, T3 p3, T4 p4, T5 p5, T6 p6);
