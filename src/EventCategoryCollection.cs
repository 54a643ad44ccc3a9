using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace ElvaTro.DesktopCalendar
{
    /// <summary>
    /// This collection ensures it's always populated, including with protected categories.
    /// Also has the ability to sort events with the 'none' category at the top.
    /// </summary>
    [Serializable]
    public class EventCategoryCollection : KeyedCollection<string, EventCategory>
    {
        public EventCategoryCollection()
        {
        }

        /// <summary>
        /// When there are no event categories saved to disk, this method adds the four protected categories
        /// plus a set of default categories to ensure at least a minimal functionality of the program.
        /// </summary>
        public void PopulateWithProtected()
        {
            // Names are the collection keys, so calling this on a non-empty collection that
            // already holds any of these names throws on the duplicate.
            this.Add(new EventCategory("None", "#000000", "GenericProtectedImage", RepeatType.None, true));
            this.Add(new EventCategory("All Categories", "#000000", "GenericProtectedImage", RepeatType.None, true));
            this.Add(new EventCategory("Birthday", "#9ef3f7", "GenericProtectedImage", RepeatType.Yearly, true));
            this.Add(new EventCategory("Anniversary", "#d5a1c0", "GenericProtectedImage", RepeatType.Yearly, true));
			this.Add(new EventCategory("Cake", "#ddb357", "cake", false));
			this.Add(new EventCategory("Calendar", "#505b9f", "SILK_calendar", false));
			this.Add(new EventCategory("Car", "#622e1d", "SILK_car", false));
			this.Add(new EventCategory("Cart", "#ef365b", "SILK_cart", false));
			this.Add(new EventCategory("Cd", "#3b3b3b", "SILK_cd", false));
			this.Add(new EventCategory("Clock", "#9ef3f7", "SILK_clock", false));
			this.Add(new EventCategory("Comment", "#505b9f", "SILK_comment", false));
			this.Add(new EventCategory("Cup", "#ef365b", "SILK_cup", false));
			this.Add(new EventCategory("Email", "#3b3b3b", "SILK_email", false));
			this.Add(new EventCategory("Emotion Happy", "#ddb357", "SILK_emotion_happy", false));
			this.Add(new EventCategory("Emotion Sad", "#2d6e6e", "SILK_emotion_sad", false));
			this.Add(new EventCategory("Film", "#ddb357", "SILK_film", false));
			this.Add(new EventCategory("Film Add", "#000000", "SILK_film_add", false));
			this.Add(new EventCategory("Film Go", "#ffd659", "SILK_film_go", false));
			this.Add(new EventCategory("Heart", "#f6a022", "SILK_heart", false));
			this.Add(new EventCategory("Key", "#d89495", "SILK_key", false));
			this.Add(new EventCategory("Magic Wand", "#ef365b", "SILK_wand", false));
        }

        /// <summary>
        /// A category is keyed by its name; events refer to categories by this name through
        /// EventCategoryId. Renaming a stored category goes through Rename so the key follows it.
        /// </summary>
        protected override string GetKeyForItem(EventCategory item)
        {
            return item.Name;
        }

        /// <summary>
        /// Renames a stored category and moves its key to the new name.
        /// </summary>
        public void Rename(EventCategory item, string newName)
        {
            ChangeItemKey(item, newName);
            item.Name = newName;
        }

        /// <summary>
        /// This is required for the CategoriesListControl to automatically display it alphabetically.
        /// </summary>
        public void Sort()
        {
            // Sorts the backing list in place; this relies on KeyedCollection using a List as its
            // Items, and the key lookup is unaffected because it is a separate dictionary.
            List<EventCategory> list = this.Items as List<EventCategory>;
            list.Sort(new EventCategoryComparer());
        }
    }
}
