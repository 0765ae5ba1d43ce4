/*
 * Process-wide singleton event: Notify raises Changed synchronously on the calling thread to every
 * subscriber, and does nothing when none are attached.
 */
using System;

namespace SellaTor.WHSAddIns.Common
{
    public sealed class ChangeNotifier
    {
        public event EventHandler Changed;
        public static readonly ChangeNotifier Instance = new ChangeNotifier();
        private ChangeNotifier()
        {
            
        }
        public void Notify()
        {
            OnChanged(new EventArgs());
        }
        void OnChanged(EventArgs e)
        {
            if (Changed != null) Changed(this, e);
        }
    }
}
