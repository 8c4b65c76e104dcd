using System;

namespace Game
{
	/// <summary>
	/// One chosen part of a character's body (head, hair or facial hair) and the model it uses.
	/// </summary>
	[Serializable]
	public class AppearancePiece
	{
		/// <summary>
		/// The folder under which character models are stored, by gender, race and piece.
		/// </summary>
		public const string CHARACTER_PATH = "Art/Character/";

		public AppearancePieceType bodyPiece;

		/// <summary>
		/// The model of the piece, as a path; empty for the default model.
		/// </summary>
		public string modelVisualData = string.Empty;

		/// <summary>
		/// A model that replaces the piece whatever was chosen, such as a creature's own head.
		/// </summary>
		public string specialOverride = string.Empty;

		/// <summary>
		/// When set, modelVisualData names the model exactly instead of by the character's race and gender.
		/// </summary>
		public bool UseExactModelName;
	}
}
