/*
 * Looks up the ToolboxItemAttribute on SeldaRel through TypeDescriptor and builds the item type it
 * names, passing the activity type to its constructor. It prints the item's name, description,
 * category and bitmap size, then creates the activity itself and lets IsLicensed decide which of
 * the two final messages is printed.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using Calbevex.BELVIZA.CustomActivities.SeldaRel;

namespace Calbevex.BELVIZA.Example
{
    // Plays the host's toolbox: makes SeldaRel's toolbox item and offers the activity only when it
    // is licensed.
    internal static class Program
    {
        private static void Main()
        {
            Type type = typeof(SeldaRel);
            var attribute = (ToolboxItemAttribute)TypeDescriptor.GetAttributes(type)[typeof(ToolboxItemAttribute)];
            var item = (ToolboxItem)Activator.CreateInstance(attribute.ToolboxItemType, type);
            Console.WriteLine("Toolbox item: " + item.DisplayName);
            Console.WriteLine("Description:  " + item.Description);
            Console.WriteLine("Category:     " + item.Properties["Category"]);
            Console.WriteLine("Bitmap:       " + item.Bitmap.Width + "x" + item.Bitmap.Height);

            var activity = new SeldaRel();
            Console.WriteLine("Activity:     " + activity.Name + ", " + activity.Description);
            // IsLicensed is read only after the item has been built and printed, so the item's
            // details appear even when the activity is refused.
            if (!activity.IsLicensed)
            {
                Console.WriteLine("The toolbox does not offer " + item.DisplayName + ": it is not licensed.");
                return;
            }

            Console.WriteLine("The toolbox offers " + item.DisplayName + ".");
        }
    }
}
