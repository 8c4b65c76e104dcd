/*
 * Abstraction for anything that can run a coroutine from the IEnumerator passed in.
 */
namespace Ceto.Common.Threading.Scheduling
{
    public interface ICoroutine
    {
        void RunCoroutine(System.Collections.IEnumerator e);
    }
}
