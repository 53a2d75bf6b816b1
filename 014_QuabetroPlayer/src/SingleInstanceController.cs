/*
 * Program entry point that lets only one instance run at a time. It does this with a machine-wide
 * named mutex. A launch that can't obtain the mutex exits without creating the App.
 */
namespace Quabetro.Player
{
   internal sealed class SingleInstanceController
    {
        private static System.Threading.Mutex _singleInstanceMutex;

        [System.STAThread]
        public static void Main(string[] args)
        {
            bool createdNew = false;
            // createdNew is true only if this call created the mutex. Passing true requests
            // initial ownership in that case.
            using (_singleInstanceMutex = new System.Threading.Mutex(true, @"Global\B50A1341-A5A9-4476-A6F5-9350BDA4432C", out createdNew))
            {
                if (!createdNew)
                {
                    // Gives a closing instance up to 500 ms to exit; ownership comes with the wait.
                    createdNew = _singleInstanceMutex.WaitOne(500);
                }

                if (createdNew)
                {
                    var app = new App();
                    app.Run();
                    // Called only after Run returns, on a path where this process owns the mutex.
                    _singleInstanceMutex.ReleaseMutex();
                }
                _singleInstanceMutex.Close();
            }
        }
    }
}
//EOF
