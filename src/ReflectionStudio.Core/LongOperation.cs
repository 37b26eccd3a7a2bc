/*
 * Puts the wait cursor on its owner and traces the message under the owner's name; Dispose puts
 * back the cursor saved at construction.
 */
namespace ReflectionStudio.Core.Helpers
{
    using ReflectionStudio.Core.Events;
    using System;
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// Shows the wait cursor over its owner until it is disposed.
    /// </summary>
    public class LongOperation : IDisposable
    {
        private FrameworkElement owner;
        private Cursor previous;

        public LongOperation(FrameworkElement owner, string message)
        {
            this.owner = owner;
            // Saved first, since the next line overwrites it; Dispose restores this one.
            previous = owner.Cursor;
            owner.Cursor = Cursors.Wait;
            Tracer.Verbose(owner.Name, message);
        }

        public void Dispose()
        {
            owner.Cursor = previous;
        }
    }
}
