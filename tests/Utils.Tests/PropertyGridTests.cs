/*
 * Checks the design-time metadata of the template property class through TypeDescriptor, the same
 * route a property grid takes. PropertySorter orders the properties, the ItemCopy converter limits
 * the copy layout to a fixed list, and a display enum mirrors ImageItemType; the CheckNull
 * extension is checked as well.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Utils;
using Utils.Model;
using Xunit;

namespace Utils.Tests
{
    public class PropertyGridTests
    {
        [Fact]
        public void PropertySorter_PutsUnorderedPropertiesByNameBeforeTheOrderedOnes()
        {
            // The converter comes from the type's attribute; properties without an order come
            // first by name, followed by Left, Top, Width, Height and the copy settings in their
            // given order.
            TypeConverter converter = TypeDescriptor.GetConverter(typeof(ImageTemplateModelProperty));
            Assert.IsType<PropertySorter>(converter);
            Assert.True(converter.GetPropertiesSupported());
            string names = string.Join(",", converter.GetProperties(new ImageTemplateModelProperty()).Cast<PropertyDescriptor>().Select(p => p.Name));
            Assert.Equal("FontBackGroundColor,FontBorder,FontBorderColor,FontColor,FontName,FontSpacing,GUID,ImageFile,ImageItem,ItemType,Margin,Text,"
                + "Left,Top,Width,Height,ItemCopyNum,ItemCopyLeft,ItemCopyTop", names);
        }

        [Fact]
        public void ItemCopy_OffersItsNineLayoutsOnly()
        {
            // The converter belongs to the ItemCopyNum property; exclusive standard values mean
            // only these nine layouts can be chosen.
            TypeConverter converter = TypeDescriptor.GetProperties(typeof(ImageTemplateModelProperty))["ItemCopyNum"].Converter;
            Assert.IsType<ItemCopy>(converter);
            Assert.True(converter.GetStandardValuesSupported());
            Assert.True(converter.GetStandardValuesExclusive());
            Assert.Equal("两行一列,三行一列,四行一列,五行一列,一行两列,两行两列,三行两列,四行两列,五行两列", string.Join(",", converter.GetStandardValues().Cast<string>()));
        }

        [Fact]
        public void ImageItemTypeProperty_MatchesImageItemTypeMemberForMember()
        {
            Array types = Enum.GetValues(typeof(ImageItemType));
            Assert.Equal(types.Length, Enum.GetValues(typeof(ImageItemTypeProperty)).Length);
            // Each ImageItemType member has a counterpart with the same number whose description
            // and ToString both equal the original's description, so the display enum's member
            // names are the description texts.
            foreach (ImageItemType t in types)
            {
                Assert.Equal(ImageProcess.GetDescription(t), ImageProcess.GetDescription((ImageItemTypeProperty)(int)t));
                Assert.Equal(ImageProcess.GetDescription(t), ((ImageItemTypeProperty)(int)t).ToString());
            }
        }

        [Fact]
        public void CheckNull_TurnsNullIntoAnEmptySequence()
        {
            string[] list = { "a" };
            // A null array becomes an empty sequence, and a non-null one comes back as the same
            // instance.
            Assert.Empty(((string[])null).CheckNull());
            Assert.Same(list, list.CheckNull());
        }
    }
}
