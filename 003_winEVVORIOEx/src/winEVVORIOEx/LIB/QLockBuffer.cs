/*
 * A queue shared by producer and consumer threads, guarded by qLocker. readDone signals that an
 * item was put or the buffer was ended. Put enqueues and sets the event, and GetWait loops, either
 * taking an item or waiting on readDone. End sets bEnd and wakes the waiters so that GetWait
 * returns.
 */
using System.Collections.Generic;
using System.Threading;

namespace winEVVORIOEx.LIB
{
    public class QLockBuffer<T>
    {
        public Queue<T> q = new Queue<T>();
        public readonly object qLocker = new object();
        public ManualResetEvent readDone = new ManualResetEvent(false);
        public LockWait readLock = new LockWait();
        public bool bEnd = false;


        public void End()
        {
            Monitor.Enter(qLocker);
            bEnd = true;
            readDone.Set();
            Monitor.Exit(qLocker);
        }

        public void Clear()
        {
            q.Clear();
        }

        public void Put(T value)
        {

            Monitor.Enter(qLocker);
            q.Enqueue(value);
            readDone.Set();
            Monitor.Exit(qLocker);
        }

        public T Get()
        {
            return q.Dequeue();
        }

        /// <summary>
        /// A take that never waits: it returns default(T) when the queue is empty, so for reference
        /// types null means nothing was queued.
        /// </summary>
        public T GetReadWait()
        {
            T value = default(T);

            Monitor.Enter(qLocker);
            if (q.Count > 0)
            {
                value = q.Dequeue();
            }
            Monitor.Exit(qLocker);

            return value;
        }

        public T GetWait()
        {
            T value = default(T);

            // Once bEnd is true, the loop stops and default(T) is returned, even if items are
            // still queued.
            while (bEnd == false)
            {
                Monitor.Enter(qLocker);
                if (q.Count > 0)
                {
                    value = q.Dequeue();
                    Monitor.Exit(qLocker);
                    break;
                }
                else
                {
                    // Resetting while still holding qLocker and then releasing the lock means that
                    // any Put after the release sets the event again, so no wake-up is lost.
                    readDone.Reset();
                    Monitor.Exit(qLocker);

                    readDone.WaitOne();
                }
            }

            return value;
        }

    }
}
