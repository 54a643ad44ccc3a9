/*
 * Sorts event categories for display so that the one named "None" comes before every other, and
 * the rest follow string.Compare on their names, which is culture-sensitive;
 * EventCategoryCollection.Sort uses it.
 */
using System.Collections.Generic;

namespace ElvaTro.DesktopCalendar
{
    /// <summary>
    /// Used for sorting Event Categories in CategoriesListControl.
    /// </summary>
    public class EventCategoryComparer : IComparer<EventCategory>
    {
        #region IComparer<EventCategory> Members

        public int Compare(EventCategory x, EventCategory y)
        {
            if (x.Name == "None" && y.Name == "None")
            {
                return 0;
            }
            else if (x.Name == "None")
            {
                return -1;
            }
            else if (y.Name == "None")
            {
                return 1;
            }
            else
            {
                return string.Compare(x.Name, y.Name);
            }
        }

        #endregion
    }
}
