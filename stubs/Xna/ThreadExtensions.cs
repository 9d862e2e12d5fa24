// Stand-in for the Xbox 360 call Thread.SetProcessorAffinity (pins a thread to hardware threads),
// as an extension method in System.Threading. It does nothing here: the OS schedules the thread.
namespace System.Threading
{
    public static class ThreadExtensions
    {
        public static void SetProcessorAffinity(this Thread thread, params int[] hardwareThreads)
        {
        }
    }
}
