// Stand-in for the host workflow application, which can't be had here: the window that a step runs
// in, the activity base class, the host's attribute, log and licence. Only the members that the
// activity, the example and the tests call.
using System;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Compiler;

namespace Calbevex.BELVIZA.Core
{
    public class WorkflowWindow
    {
        public WindowActivity Activity { get; internal set; }

        public int Step { get; private set; }

        public bool NextIsEnabled { get; set; }

        public bool NextHasFocus { get; private set; }

        public void ClickNext()
        {
            if (Activity == null || !Activity.IsBlocking)
                Step++;
        }

        public void SetFocusToNext()
        {
            NextHasFocus = NextIsEnabled;
        }
    }

    public abstract class WindowActivity : Activity
    {
        public WorkflowWindow WorkflowWindow { get; private set; }

        public bool IsBlocking { get; set; }

        public abstract bool IsLicensed { get; }

        public virtual void Validate(ValidationErrorCollection errors)
        {
        }

        protected abstract void OnExecute();

        /// <summary>
        /// Runs the activity as the current step of the given window, which it holds until it stops blocking.
        /// </summary>
        public void Execute(WorkflowWindow window)
        {
            WorkflowWindow = window;
            window.Activity = this;
            IsBlocking = true;
            OnExecute();
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ResultArrayPropertyAttribute : Attribute
    {
        public ResultArrayPropertyAttribute(bool isResultArray)
        {
        }
    }
}

namespace Calbevex.BELVIZA.Utilities
{
    public static class Log
    {
        public static void WriteError(string message)
        {
            Console.Error.WriteLine(message);
        }
    }
}

namespace Calbevex.BELVIZA.Licensing
{
    public static class License
    {
        /// <summary>
        /// The licence server can't be had here: every feature is refused.
        /// </summary>
        public static bool CheckFeatureId(string featureId, bool suppressException)
        {
            return false;
        }
    }
}
