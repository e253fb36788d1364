/*
 * Tests SeldaRel through the host's window and the designer. Each test builds an activity with its
 * input properties set, then either runs Execute on a new WorkflowWindow or asks TypeDescriptor
 * for designer metadata. It then checks the outputs, the window state and what was written to
 * Console.Error. Step shows whether the window advanced, because ClickNext raises it only when the
 * activity no longer blocks.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Compiler;
using Calbevex.BELVIZA.Core;
using Xunit;

namespace Calbevex.BELVIZA.CustomActivities.Tests
{
    // One class, so that the tests that read the log never run beside each other.
    public class SeldaRelTests
    {
        /// <summary>
        /// Widths 8 and 24 give images with different pixels. The resolution is fixed at 96 so that
        /// a change to 500 can be seen later.
        /// </summary>
        private static Bitmap MakeImage(int darkWidth)
        {
            var bitmap = new Bitmap(32, 32);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(Color.White);
                graphics.FillRectangle(Brushes.Black, 0, 0, darkWidth, 32);
            }
            bitmap.SetResolution(96, 96);
            return bitmap;
        }

        /// <summary>
        /// Log.WriteError writes to Console.Error, which SetError changes for the whole process.
        /// The finally restores the previous writer even when action throws.
        /// </summary>
        private static string ReadLog(Action action)
        {
            TextWriter error = Console.Error;
            var log = new StringWriter();
            Console.SetError(log);
            try
            {
                action();
            }
            finally
            {
                Console.SetError(error);
            }
            return log.ToString();
        }

        [Fact]
        public void ExecuteMakesOneTemplateEachImageAndMovesTheWindowOn()
        {
            Bitmap first = MakeImage(8), second = MakeImage(24);
            var window = new WorkflowWindow();
            var activity = new SeldaRel.SeldaRel { InputImages = new Image[] { first, second }, FingerCodes = new[] { 1, 2 } };

            // Execute sets IsBlocking before the activity runs, so Step 1 and IsBlocking false
            // mean the activity released the window and advanced it itself.
            activity.Execute(window);

            Assert.Equal(2, activity.OutputBytes.Length);
            Assert.NotEqual(activity.OutputBytes[0], activity.OutputBytes[1]);
            Assert.Equal(500, first.HorizontalResolution);
            Assert.Equal(1, window.Step);
            Assert.False(activity.IsBlocking);

            // Uses the same band as the first image but finger code 3, so equal bytes show that
            // the template follows the pixels, not the code or the position in the array.
            var again = new SeldaRel.SeldaRel { InputImages = new Image[] { MakeImage(8) }, FingerCodes = new[] { 3 } };
            again.Execute(new WorkflowWindow());
            Assert.Equal(activity.OutputBytes[0], again.OutputBytes[0]);
        }

        [Fact]
        public void ExecuteWithoutAutoNextEnablesAndFocusesNext()
        {
            var window = new WorkflowWindow();
            var activity = new SeldaRel.SeldaRel { AutoNext = false, InputImages = new Image[] { MakeImage(8) }, FingerCodes = new[] { 1 } };

            activity.Execute(window);

            // SetFocusToNext copies NextIsEnabled, so NextHasFocus is true only if the activity
            // enabled Next before it asked for focus.
            Assert.Equal(0, window.Step);
            Assert.True(window.NextIsEnabled);
            Assert.True(window.NextHasFocus);
        }

        [Fact]
        public void ExecuteWithAnInputMissingKeepsTheOutputAndMovesOn()
        {
            var output = new byte[][] { new byte[] { 1 } };
            var noImages = new SeldaRel.SeldaRel { FingerCodes = new[] { 1 }, OutputBytes = output };
            var noCodes = new SeldaRel.SeldaRel { InputImages = new Image[] { MakeImage(8) }, OutputBytes = output };
            var window = new WorkflowWindow();

            // Each Execute makes its activity the window's activity, and each advances the window
            // once, giving Step 2.
            noImages.Execute(window);
            noCodes.Execute(window);

            Assert.Same(output, noImages.OutputBytes);
            Assert.Same(output, noCodes.OutputBytes);
            Assert.Equal(2, window.Step);
        }

        [Fact]
        public void ExecuteWithTooFewFingerCodesThrowsAndLeavesTheWindowBlocked()
        {
            var window = new WorkflowWindow();
            var activity = new SeldaRel.SeldaRel { InputImages = new Image[] { MakeImage(8), MakeImage(24) }, FingerCodes = new[] { 1 } };

            Assert.Throws<IndexOutOfRangeException>(() => activity.Execute(window));

            // The exception escapes before the window is released: IsBlocking keeps the true set
            // by Execute, no partial output is stored and Step stays 0.
            Assert.True(activity.IsBlocking);
            Assert.Null(activity.OutputBytes);
            Assert.Equal(0, window.Step);
        }

        [Fact]
        public void ValidateAsksForBothInputsToBeBound()
        {
            var activity = new SeldaRel.SeldaRel();
            var errors = new ValidationErrorCollection();

            activity.Validate(errors);

            Assert.Collection(errors,
                error => Assert.Equal(("A binding was not set", "InputImages"), (error.ErrorText, error.PropertyName)),
                error => Assert.Equal(("A binding was not set", "FingerCodes"), (error.ErrorText, error.PropertyName)));

            activity.SetBinding(SeldaRel.SeldaRel.InputImagesProperty, new ActivityBind("Scanner", "Images"));
            activity.SetBinding(SeldaRel.SeldaRel.FingerCodesProperty, new ActivityBind("Scanner", "Codes"));
            // Clearing the collection means only errors from the second run are counted.
            errors.Clear();
            activity.Validate(errors);
            Assert.Empty(errors);
        }

        [Fact]
        public void ToolboxItemReadsItsStringsAndBitmapFromTheResources()
        {
            ToolboxItem item = null;
            string log = ReadLog(() =>
            {
                var attribute = (ToolboxItemAttribute)TypeDescriptor.GetAttributes(typeof(SeldaRel.SeldaRel))[typeof(ToolboxItemAttribute)];
                item = (ToolboxItem)Activator.CreateInstance(attribute.ToolboxItemType, typeof(SeldaRel.SeldaRel));
            });

            Assert.Equal("IDS Fingerprint Template", item.DisplayName);
            Assert.Equal("Workflow Activity that converts an image to a byte[] in IDS fingerprint format.", item.Description);
            Assert.Equal("Fingerprint Template Processing", item.Properties["Category"]);
            Assert.Equal(new Size(16, 16), item.Bitmap.Size);
            Assert.DoesNotContain("Missing string resource", log);
        }

        [Fact]
        public void DesignerShowsAutoNextFromTheResources()
        {
            PropertyDescriptor autoNext = TypeDescriptor.GetProperties(typeof(SeldaRel.SeldaRel))["AutoNext"];
            string category = null, description = null;
            string log = ReadLog(() =>
            {
                category = autoNext.Category;
                description = autoNext.Description;
            });

            Assert.Equal("Options", category);
            Assert.Equal("Auto Next", autoNext.DisplayName);
            Assert.Equal("Determines if the workflow automatically proceeds to the next step (yes), or shows the next button (no). (Property: bool AutoNext)", description);
            // Both the designer's default and the value a new activity reports must be true.
            Assert.Equal(true, ((DefaultValueAttribute)autoNext.Attributes[typeof(DefaultValueAttribute)]).Value);
            Assert.Equal(true, autoNext.GetValue(new SeldaRel.SeldaRel()));
            Assert.DoesNotContain("Missing string resource", log);
        }

        [Fact]
        public void IsLicensedIsFalseAndLoggedWhileTheLicenceRefuses()
        {
            var activity = new SeldaRel.SeldaRel();
            // Starts as true so that the assertion fails if the lambda never ran.
            bool licensed = true;

            // License.CheckFeatureId returns false for every feature here, so IsLicensed must be
            // false and the refusal must be logged.
            string log = ReadLog(() => licensed = activity.IsLicensed);

            Assert.False(licensed);
            Assert.Contains("Unable to license application feature SeldaRel", log);
        }
    }
}
