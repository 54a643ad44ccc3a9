/*
 * Checks category ordering in the XML, that category edits reach the saved file, and that
 * ExportCategories and ImportCategories carry categories between two stores.
 */
using System;
using Xunit;

namespace ElvaTro.DesktopCalendar.Tests
{
    public class CategoryTests
    {
        [Fact]
        public void CategoriesAreGivenWithNoneFirstThenByName()
        {
            DesktopCalendar calendar = new Store().Open();
            calendar.AddEventCategory("Aardvark", "#123456", "SILK_key");

            string xml = calendar.GetEventCategoriesAsXML();

            int none = xml.IndexOf("Name=\"None\""), aardvark = xml.IndexOf("Name=\"Aardvark\""), all = xml.IndexOf("Name=\"All Categories\"");
            int anniversary = xml.IndexOf("Name=\"Anniversary\""), birthday = xml.IndexOf("Name=\"Birthday\"");
            // The order puts None ahead even of names that sort before it, such as Aardvark, and
            // ranks the rest by name.
            Assert.True(0 < none && none < aardvark && aardvark < all && all < anniversary && anniversary < birthday, xml);
        }

        [Fact]
        public void CategoryChangesAreReadBackFromTheSavedFile()
        {
            Store store = new Store();
            DesktopCalendar calendar = store.Open();
            calendar.AddEventCategory("Gym", "#112233", "SILK_heart");
            // Names match regardless of case: gym edits Gym, cake renames the Cake category and
            // CAR removes Car.
            calendar.EditEventCategory("gym", "#445566", "SILK_key");
            calendar.RenameEventCategory("cake", "Dessert");
            calendar.RemoveEventCategory("CAR");
            Assert.True(calendar.GetDataStore().EventCategories.Contains("Dessert"));
            // After the rename the name Cake is free again, so a new Cake category can be added.
            calendar.AddEventCategory("Cake", "#123456", "SILK_cake");

            EventCategoryCollection read = store.Open().GetDataStore().EventCategories;
            Assert.Equal("#445566", read["Gym"].Colour);
            Assert.Equal("SILK_key", read["Gym"].Icon);
            // The renamed category keeps the colour it had as Cake.
            Assert.Equal("#ddb357", read["Dessert"].Colour);
            Assert.Equal("#123456", read["Cake"].Colour);
            Assert.False(read.Contains("Car"));
        }

        [Fact]
        public void CategoriesAreExportedAndTheSelectedOnesImported()
        {
            Store from = new Store();
            DesktopCalendar source = from.Open();
            source.AddEventCategory("Gym", "#112233", "SILK_heart");
            source.AddEventCategory("Swim", "#223344", "SILK_cup");
            source.EditEventCategory("Birthday", "#000001", "SILK_cake");
            ExportCategories export = new ExportCategories { FilePath = from.File("cats.xml") };
            export.Export(source.GetDataStore().EventCategories, source.GetDataStore());
            // The count covers the whole exported collection, the two added categories among them.
            Assert.Equal(23, export.ExportCount);
            Assert.Equal("#223344", ImportCategories.LoadCategories(from.File("cats.xml"))["Swim"].Colour);

            Store to = new Store();
            IDataStore target = to.Open().GetDataStore();
            EventCategoryCollection selected = new EventCategoryCollection { new EventCategory("Gym", null, null, false), new EventCategory("Birthday", null, null, false) };
            ImportCategories import = new ImportCategories { FilePath = from.File("cats.xml") };

            import.Import(selected, true, target);
            // With the second argument true, a category the target already has, here Birthday, is
            // left as it is, so only Gym counts.
            Assert.Equal(1, import.ImportCount);
            EventCategoryCollection read = to.Open().GetDataStore().EventCategories;
            Assert.Equal("#112233", read["Gym"].Colour);
            Assert.Equal("#9ef3f7", read["Birthday"].Colour);
            Assert.False(read.Contains("Swim"));

            import.Import(selected, false, target);
            // With it false, both selected categories are written over the target's, Birthday
            // included; Swim stays out because it was not selected.
            Assert.Equal(2, import.ImportCount);
            Assert.Equal("#000001", to.Open().GetDataStore().EventCategories["Birthday"].Colour);
        }
    }
}
