/*
 * Detects whether another process already holds a named system mutex by asking for it at
 * construction and probing it later without waiting.
 */
using System.Threading;

namespace dorlafen.Framework.Utils
{
    public class SingleAppInstance
    {
        private Mutex m_namedMutex;
        private bool m_mutexWasCreated;

        public bool MutexWasCreated
        {
            get { return m_mutexWasCreated; }
        }

        public bool Single
        {
            get
            {
                // A zero timeout returns at once; the mutex is reentrant, so the owning thread
                // gets true again.
                if (m_namedMutex.WaitOne(0, true))
                    return true;
                else
                    return false;
            }
        }

        public SingleAppInstance(string name)
        {
            // Initial ownership is granted only if this call creates the mutex.
            m_namedMutex = new Mutex(true, name, out m_mutexWasCreated);
        }
    }
}
