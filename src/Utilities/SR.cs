using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Threading;
using System.Xml.Serialization;

namespace Calbevex.BELVIZA.Utilities
{
    /// <summary>
    /// Class responsible for loading resource strings.
    /// </summary>
    internal class SR
    {
        #region Properties

        static ResourceManager ResourceManager;

        #endregion


        static SR()
        {
            // The lookup is bound to whichever assembly holds this compiled copy of SR, so each
            // project that links SR.cs reads its own resources.
            Assembly assm = Assembly.GetExecutingAssembly();
            Type[] types = assm.GetTypes();

            foreach (Type type in types)
            {
                // The first type whose full name ends in "Strings" wins, in the order GetTypes
                // returns them; a second match in the same assembly is never used.
                if (type.FullName.EndsWith("Strings"))
                {
                    ResourceManager = new ResourceManager(type.FullName, assm);
                    return;
                }
            }

            // Thrown from a static constructor, this surfaces as a TypeInitializationException and
            // leaves SR unusable for the rest of the application domain.
            throw new Exception("No Resource found with Strings");
        }

        #region Methods

        /// <summary>
        /// Returns a localized string for the given stringID.  The SRCategoryAttribute,
        /// SRDescriptionAttribute, and SRDisplayNameAttribute classes call this methods 
        /// to load strings based on a reference in the AssemblyInfo file.
        /// Property editor strings are set by calling GetOrReturnString() instead.
        /// </summary>
        /// <param name="stringID">String corresponding to a resource that needs to be retrieved.</param>
        /// <returns>Returns the localized string given the stringId input.  It returns null if a stringid was not found.</returns>
        public static string GetString(string stringID)
        {
            string returnValue = null;

            // Strings follow the UI culture of the calling thread, so a designer thread and a
            // worker thread may get different languages.
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;

            returnValue = ResourceManager.GetString(stringID, culture);

            // A missing or empty resource is only logged; callers still receive the null or empty
            // value and must cope with it.
            if (string.IsNullOrEmpty(returnValue))
            {
                String errString = String.Format("Missing string resource: {0}.\nAssembly: {1}.", stringID, Assembly.GetExecutingAssembly().FullName);
                Log.WriteError(errString);
            }

            return returnValue;
        }


        /// <summary>
        /// Returns a localized string for the given stringID.  If the text is blank, or no resource exists, the value of text is returned.
        /// </summary>
        /// <param name="text">String which contains either the stringId of the string to retrieve, or an actual resource value.  If text is the stringId of a resource, an attempt will be made to retrieve the string with the matching name.</param>
        /// <returns>Returns the localized string given the stringId input.  If a resource is not found, text is returned.</returns>
        public static string GetOrReturnString(string text)
        {
            // Null, empty or whitespace text skips the lookup and comes back unchanged.
            if (!string.IsNullOrWhiteSpace(text))
            {
                CultureInfo culture = Thread.CurrentThread.CurrentUICulture;

                string name = ResourceManager.GetString(text, culture);

                // Text that is not a resource name is kept as literal text rather than replaced by
                // an empty result.
                if (!String.IsNullOrEmpty(name))
                    text = name;
            }

            return text;
        }

        #endregion
    }


    /// <summary>
    /// Overrides CategoryAttribute class to use localized string resources.
    /// </summary>
    [AttributeUsage(System.AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    class SRCategoryAttribute : CategoryAttribute
    {
        public SRCategoryAttribute(string stringID)
            : base(stringID)
        {
        }

        protected override string GetLocalizedString(string stringID)
        {
            // CategoryAttribute calls this once for the category name, so a missing key yields a
            // null category rather than the key itself.
            return SR.GetString(stringID);
        }
    }


    /// <summary>
    /// Overrides DefaultValueAttribute class to use localized string resources.
    /// </summary>
    [AttributeUsage(System.AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    class SRDefaultValueAttribute : DefaultValueAttribute
    {
        /// <summary>
        /// The lookup runs when the attribute is constructed, so the default value takes the UI
        /// culture in effect at that moment.
        /// </summary>
        public SRDefaultValueAttribute(string stringID)
            : base(SR.GetString(stringID))
        {
        }
    }


    /// <summary>
    /// Overrides DescriptionAttribute class to use localized string resources.
    /// </summary>
    [AttributeUsage(System.AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    class SRDescriptionAttribute : DescriptionAttribute
    {
        private bool Localized;

        public SRDescriptionAttribute(string stringID)
            : base(stringID)
        {
            Localized = false;
        }

        public override string Description
        {
            get
            {
                // The flag ensures DescriptionValue is translated only once; without it a later
                // call would look up the already translated text as a key.
                if (!Localized)
                {
                    Localized = true;
                    DescriptionValue = SR.GetString(DescriptionValue);
                }

                return base.Description;
            }
        }
    }

    /// <summary>
    /// Overrides DisplayNameAttribute class to use localized string resources.
    /// </summary>
    [AttributeUsage(System.AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    class SRDisplayNameAttribute : DisplayNameAttribute
    {
        private bool Localized;

        public SRDisplayNameAttribute(string stringID)
            : base(stringID)
        {
            Localized = false;
        }

        public override string DisplayName
        {
            get
            {
                // Same one-time guard as the description: a second pass would use the localized
                // name as a resource key.
                if (!Localized)
                {
                    Localized = true;
                    DisplayNameValue = SR.GetString(DisplayNameValue);
                }

                return base.DisplayName;
            }
        }
    }


    [AttributeUsage(System.AttributeTargets.All, AllowMultiple = false, Inherited = true)]

    class SRPropertyDescriptionAttribute : DescriptionAttribute
    {
        private bool Localized;
        private string PropertyName;

        public SRPropertyDescriptionAttribute(string stringID, string propertyName)
            : base(stringID)
        {
            Localized = false;
            PropertyName = propertyName;
        }
        public override string Description
        {
            get
            {
                if (!Localized)
                {
                    Localized = true;
                    // The property name is appended after lookup, so a missing key still yields
                    // text of the form " (Property: bool AutoNext)".
                    DescriptionValue = SR.GetString(DescriptionValue) + " (Property: " + PropertyName + ")";
                }

                return base.Description;
            }
        }
    }
}
