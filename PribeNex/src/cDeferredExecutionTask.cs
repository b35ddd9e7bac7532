/*
 * Describes a deferred action by name, subject and delay; the action is stored in upper case, so a
 * null action throws.
 */
namespace PribeNex
{
    using System;
    using System.Windows.Forms;

    public class cDeferredExecutionTask
    {
        public string Action;
        public string Subject;
        public int Delay;

        public cDeferredExecutionTask(string action = "", string subject = "", int delay = 1)
        {
            Action = action.ToUpper();
            Subject = subject;
            Delay = delay;
        }

    }
}
