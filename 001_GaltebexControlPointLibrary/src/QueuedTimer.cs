/*
 * Paces a stream of elements to subscribers of ElementDequeued. The first element enqueued while
 * the WinForms timer is idle is delivered at once. Later ones wait in a bounded queue and are
 * released one per tick. Enqueue and timer_Tick share the queue and the timer's Enabled state,
 * which shows whether a pacing interval is running. For example, enqueuing A, B and C together
 * with the default 100 ms Interval delivers A immediately, B about 100 ms later and C about 200 ms
 * later, all on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Galtebex.ControlPointLibrary
{
    public class QueuedTimerEventArgs<T> : EventArgs
    {
        private T element;

        public T Element
        {
            get
            {
                return element;
            }
        }

        public QueuedTimerEventArgs(T element)
        {
            this.element = element;
        }
    }

    public class QueuedTimer<T>
    {
        public delegate void QueuedTimerEventHandler(object sender, QueuedTimerEventArgs<T> e);

        public event QueuedTimerEventHandler ElementDequeued;

        public int MaxElements
        {
            get
            {
                return maxElements;
            }
            set
            {
                maxElements = value;
            }
        }
        /// <summary>
        /// Caps only the elements waiting in the queue. Enqueue drops an element silently once this
        /// many are waiting, and the element delivered immediately does not count.
        /// </summary>
        private int maxElements = 5;

        private Queue<T> localQueue;
        private Timer timer;

        public QueuedTimer()
        {
            timer = new Timer();
            timer.Enabled = false;
            timer.Interval = 100;
            timer.Tick += new EventHandler(timer_Tick);

            localQueue = new Queue<T>();
        }

        void timer_Tick(object sender, EventArgs e)
        {
            // Stopping and then restarting only while elements remain gives one element per tick.
            // The timer is left stopped once the queue is empty, so the next Enqueue delivers at
            // once again.
            timer.Stop();
            if (localQueue.Count > 0)
            {
                if (ElementDequeued != null)
                {
                    ElementDequeued(this, new QueuedTimerEventArgs<T>(localQueue.Dequeue()));
                }
                if (localQueue.Count > 0)
                {
                    timer.Start();
                }
            }
        }

        public void Enqueue(T element)
        {
            if (localQueue.Count < maxElements)
            {
                localQueue.Enqueue(element);
                if (!timer.Enabled)
                {
                    if (ElementDequeued != null)
                    {
                        ElementDequeued(this, new QueuedTimerEventArgs<T>(localQueue.Dequeue()));
                    }
                    timer.Enabled = true;
                }
            }
        }

        public int Interval
        {
            get
            {
                return timer.Interval;
            }
            set
            {
                timer.Interval = value;
            }
        }
    }
}
