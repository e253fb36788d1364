/*
 * Turns each bound input image into template bytes during a workflow window step, then either
 * advances the window or enables its Next button. OnExecute reads the InputImages and FingerCodes
 * bindings, passes each image through GetTemplate, which saves it as BMP bytes and hands them to
 * IDSTemplate, and stores the results in OutputBytes in input order. Validate requires both inputs
 * to be bound at design time, and IsLicensed gates the activity on a feature check that logs any
 * failure. AutoNext decides how control leaves the step once the work is done.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Text;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel.Design;
using Calbevex.BELVIZA.Core;
using Calbevex.BELVIZA.Utilities;
using Calbevex.BELVIZA.Licensing;

namespace Calbevex.BELVIZA.CustomActivities.SeldaRel
{
    [ToolboxItem(typeof(SeldaRelToolboxItem))]
    [ToolboxBitmap(typeof(SeldaRel), "FingerprintTemplate.bmp")]
    public class SeldaRel : WindowActivity
    {
        #region Dependency Properties

        /// <summary>
        /// These registrations back the CLR properties below, so workflow bindings can supply the
        /// inputs and receive the output array.
        /// </summary>
        public static DependencyProperty FingerCodesProperty = System.Workflow.ComponentModel.DependencyProperty.Register("FingerCodes", typeof(int[]), typeof(SeldaRel));
        public static DependencyProperty InputImagesProperty = System.Workflow.ComponentModel.DependencyProperty.Register("InputImages", typeof(Image[]), typeof(SeldaRel));
        public static DependencyProperty OutputBytesProperty = System.Workflow.ComponentModel.DependencyProperty.Register("OutputBytes", typeof(byte[][]), typeof(SeldaRel));

        /// <summary>
        /// Determines if the workflow automatically proceeds to the next step (yes), or shows the next button (no).
        /// </summary>
        public static DependencyProperty AutoNextProperty = System.Workflow.ComponentModel.DependencyProperty.Register("AutoNext", typeof(bool), typeof(SeldaRel), new PropertyMetadata(DefaultAutoNext));

        #endregion

        #region CONSTANTS

        /// <summary>
        /// One constant feeds both the property metadata and the DefaultValue attribute, so the
        /// runtime default and the designer's default stay the same.
        /// </summary>
        internal const bool DefaultAutoNext = true;

        #endregion

        #region Constructor
        public SeldaRel()
        {
            // The constructor sets the default activity name and a localized description;
            // SR.GetString logs and returns null if the resource is missing.
            this.Name = "FingerprintTemplates";
            this.Description = SR.GetString("SeldaRelDesc");
        }
        #endregion

        #region Properties
        [SRPropertyDescription("AutoNextDesc", "bool AutoNext"), DefaultValue(DefaultAutoNext)]
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), SRCategory("OptionsCategory"), SRDisplayName("AutoNextName")]
        public bool AutoNext
        {
            get
            {
                return (bool)GetValue(AutoNextProperty);
            }
            set
            {
                SetValue(AutoNextProperty, value);
            }
        }


        [System.ComponentModel.Editor(typeof(System.Workflow.ComponentModel.Design.BindUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [DefaultValue(null)]
        [Browsable(true), SRCategory("InputCategory"), SRDisplayName("FingerCodesName"), SRPropertyDescription("InputFingerCodesDesc", "int[] FingerCodes")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int[] FingerCodes
        {
            get
            {
                return (int[])GetValue(SeldaRel.FingerCodesProperty);
            }
            set
            {
                SetValue(SeldaRel.FingerCodesProperty, value);
            }
        }

        [System.ComponentModel.Editor(typeof(System.Workflow.ComponentModel.Design.BindUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [DefaultValue(null)]
        [Browsable(true), SRCategory("InputCategory"), SRDisplayName("InputImagesName"), SRPropertyDescription("InputImagesDesc", "Image[] InputImages")]
        public Image[] InputImages
        {
            get
            {
                return (Image[])GetValue(SeldaRel.InputImagesProperty);
            }
            set
            {
                SetValue(SeldaRel.InputImagesProperty, value);
            }
        }

        /// <summary>
        /// Read-only in the property grid because only OnExecute fills this array.
        /// </summary>
        [System.ComponentModel.Editor(typeof(System.Workflow.ComponentModel.Design.BindUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [ReadOnly(true), DefaultValue(null)]
        [Browsable(true), SRCategory("OutputCategory"), SRDisplayName("OutputBytesName"), SRPropertyDescription("OutputTemplateBytesDesc", "byte[][] OutputBytes")]
        [ResultArrayProperty(true)]
        public byte[][] OutputBytes
        {
            get
            {
                return (byte[][])GetValue(SeldaRel.OutputBytesProperty);
            }
            set
            {
                SetValue(SeldaRel.OutputBytesProperty, value);
            }
        }

        /// <summary>
        /// Determines if this object can be used at the current licensing level.
        /// This is checked to ensure locked-down objects can't 'spoof' higher-level activities in the Toolbox.
        /// This must be overridden in each inheriting class.
        /// </summary>
        [Browsable(false)]
        public override bool IsLicensed
        {
            get
            {
                // The check result is returned as is; a failed check is also written to the log.
                bool retval = Licensing.License.CheckFeatureId("CMFINGER", true);

                // GetType gives the runtime type, so a derived activity logs its own name.
                if (!retval)
                    Log.WriteError("Unable to license application feature " + this.GetType().Name);

                return retval;
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Validates that required properties have binding set properly.
        /// </summary>
        public override void Validate(ValidationErrorCollection errors)
        {
            // Base validation runs first, then each unbound input adds a non-warning error named
            // after that property.
            base.Validate(errors);

            if (!IsBindingSet(SeldaRel.InputImagesProperty))
            {
                errors.Add(new ValidationError(SR.GetString("BindingNotSet"), 0, false, "InputImages"));
            }

            if (!IsBindingSet(SeldaRel.FingerCodesProperty))
            {
                errors.Add(new ValidationError(SR.GetString("BindingNotSet"), 0, false, "FingerCodes"));
            }
        }

        /// <summary>
        /// Gets the Template bytes for the given images.
        /// </summary>
        protected override void OnExecute()
        {
            // If either input is null, OutputBytes keeps whatever value it had, but the step still
            // releases blocking and moves on below.
            if ((InputImages != null) && (FingerCodes != null))
            {
                // The output length follows InputImages, and entry i comes from image i with
                // FingerCodes[i]; for example, 3 images give 3 templates in the same order.
                byte[][] templateBytes = new byte[InputImages.Length][];

                for (int i = 0; i < InputImages.Length; i++)
                {
                    templateBytes[i] = this.GetTemplate(InputImages[i] as Bitmap, FingerCodes[i]);
                }

                OutputBytes = templateBytes;
            }

            // Blocking is cleared before either navigation branch, so both paths run with the
            // activity no longer blocking.
            this.IsBlocking = false;

            if (AutoNext)
            {
                // With AutoNext true, the step advances on its own.
                WorkflowWindow.ClickNext();
            }
            else
            {
                // Otherwise the user must press Next, which is enabled and given focus.
                WorkflowWindow.NextIsEnabled = true;
                WorkflowWindow.SetFocusToNext();
            }
        }

        #endregion

        private byte[] GetTemplate(Bitmap bitmap, int fingerID)
        {
            // An image reporting, say, 300 dpi is relabelled to 500 by 500 before encoding.
            // SetResolution changes only resolution metadata, not pixel dimensions, and it alters
            // the caller's bitmap because it is the same object.
            if (bitmap.HorizontalResolution < 500)
            {
                bitmap.SetResolution(500, 500);
            }
            byte[] bmpBytes = null;

            // ToArray copies the buffer, so the bytes stay usable after the stream is disposed.
            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Bmp);
                bmpBytes = stream.ToArray();
            }

            // A new IDSTemplate is created for each image, and its result becomes that image's
            // entry in OutputBytes.
            var idst = new IDSTemplate();
            return idst.GenerateTemplate(bmpBytes);
        }

    }
}
