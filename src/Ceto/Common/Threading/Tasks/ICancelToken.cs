/*
 * Read-only flag that running work can poll to find out whether it was cancelled.
 */
namespace Ceto.Common.Threading.Tasks
{
    public interface ICancelToken
    {
        bool Cancelled { get; }
    }
}
