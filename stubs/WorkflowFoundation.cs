// Stand-in for Windows Workflow Foundation 3 (System.Workflow.ComponentModel), which can't be had
// here: only the members that the activity, the example and the tests call.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing.Design;

namespace System.Workflow.ComponentModel
{
    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue)
        {
            DefaultValue = defaultValue;
        }

        public object DefaultValue { get; }
    }

    public sealed class DependencyProperty
    {
        private DependencyProperty(PropertyMetadata defaultMetadata)
        {
            DefaultMetadata = defaultMetadata;
        }

        public PropertyMetadata DefaultMetadata { get; }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType)
        {
            return Register(name, propertyType, ownerType, null);
        }

        /// <summary>
        /// This stub keeps only the metadata and ignores name, propertyType and ownerType, which
        /// the Workflow Foundation class records as Name, PropertyType and OwnerType.
        /// </summary>
        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
        {
            return new DependencyProperty(defaultMetadata);
        }
    }

    public class ActivityBind
    {
        public ActivityBind(string name, string path)
        {
        }
    }

    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();
        private readonly Dictionary<DependencyProperty, ActivityBind> bindings = new Dictionary<DependencyProperty, ActivityBind>();

        public object GetValue(DependencyProperty dependencyProperty)
        {
            object value;
            if (values.TryGetValue(dependencyProperty, out value))
                return value;
            return dependencyProperty.DefaultMetadata?.DefaultValue;
        }

        public void SetValue(DependencyProperty dependencyProperty, object value)
        {
            values[dependencyProperty] = value;
        }

        public bool IsBindingSet(DependencyProperty dependencyProperty)
        {
            return bindings.ContainsKey(dependencyProperty);
        }

        public void SetBinding(DependencyProperty dependencyProperty, ActivityBind bind)
        {
            bindings[dependencyProperty] = bind;
        }
    }

    public class Activity : DependencyObject
    {
        public string Name { get; set; }

        public string Description { get; set; }
    }
}

namespace System.Workflow.ComponentModel.Compiler
{
    public class ValidationError
    {
        /// <summary>
        /// This stub drops errorNumber and isWarning, which the Workflow Foundation class keeps as
        /// ErrorNumber and IsWarning.
        /// </summary>
        public ValidationError(string errorText, int errorNumber, bool isWarning, string propertyName)
        {
            ErrorText = errorText;
            PropertyName = propertyName;
        }

        public string ErrorText { get; }

        public string PropertyName { get; }
    }

    public class ValidationErrorCollection : Collection<ValidationError>
    {
    }
}

namespace System.Workflow.ComponentModel.Design
{
    [Serializable]
    public class ActivityToolboxItem : ToolboxItem
    {
        public ActivityToolboxItem(Type type) : base(type)
        {
        }
    }

    public class BindUITypeEditor : UITypeEditor
    {
    }
}
