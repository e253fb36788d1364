/*
 * Supplies the toolbox entry for SeldaRel, giving it a localized display name, description and
 * category from SR lookups when the item is built for a type.
 */
using Calbevex.BELVIZA.Utilities;
using System;
using System.ComponentModel;
using System.Text;
using System.Workflow.ComponentModel.Design;

namespace Calbevex.BELVIZA.CustomActivities.SeldaRel
{
    [Serializable]
    public class SeldaRelToolboxItem : ActivityToolboxItem
    {
        #region Constructors

        public SeldaRelToolboxItem(Type type) : base(type)
        {
            this.DisplayName = SR.GetString("SeldaRelName");
            this.Description = SR.GetString("SeldaRelDesc");
            // The category is stored under the "Category" key so the toolbox can group the entry.
            this.Properties.Add("Category", SR.GetString("FingerprintImageProcessingCategory"));
        }

        #endregion

    }
}
