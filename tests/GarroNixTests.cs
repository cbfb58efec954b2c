/*
 * Checks the gauge-description model and its extension methods on gauges built in memory. It
 * covers lookup by id and index in all three sections, extraction of item values to byte data and
 * setting them back, text-box checks, product-number mapping and option lookup. Single, Combo and
 * NewGauge build the elements, each single item with a range of 0 to 100. NewGauge puts the first
 * element in GaugeInfo, the second in DisplayInfo and the rest in SourceInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarroNix.Helper;
using GarroNix.XML;
using Xunit;

namespace ACGTool.Tests
{
    public class GarroNixTests
    {
        public GarroNixTests()
        {
            TestSetup.Libraries();
        }

        /// <summary>
        /// Stores the value text in the field that matches type and leaves the other fields null;
        /// only Bool is parsed. The name is always "Item " plus the id, which GetName returns.
        /// </summary>
        private static GuiElement Single(int id, ushort index, ValueEnum type, string value, bool littleEndian = true, string operation = null)
        {
            Value itemValue = new Value { Type = type, LittleEndian = littleEndian, MinValue = 0, MaxValue = 100, OperationGaugeGUI = operation };
            switch (type)
            {
                case ValueEnum.Bool: itemValue.BoolValue = bool.Parse(value); break;
                case ValueEnum.Int8: itemValue.Int8Value = value; break;
                case ValueEnum.UInt8: itemValue.UInt8Value = value; break;
                case ValueEnum.Int16: itemValue.Int16Value = value; break;
                case ValueEnum.UInt16: itemValue.UInt16Value = value; break;
                case ValueEnum.Int32: itemValue.Int32Value = value; break;
                case ValueEnum.UInt32: itemValue.UInt32Value = value; break;
                case ValueEnum.Int64: itemValue.Int64Value = value; break;
                case ValueEnum.UInt64: itemValue.UInt64Value = value; break;
                case ValueEnum.Double: itemValue.DoubleValue = value; break;
            }
            return new GuiElement { SingleItem = new SingleItem { ItemId = id, ItemIndex = index, ItemValue = itemValue, ItemName = new Name { EN = "Item " + id } } };
        }

        /// <summary>
        /// Builds a combo whose two entries map off to 0 and on to 1, both as UInt8, so the
        /// selected key decides the extracted byte.
        /// </summary>
        private static GuiElement Combo(int id, ushort index, string selected)
        {
            return new GuiElement
            {
                ComboList = new ComboList
                {
                    ComboId = id,
                    ComboIndex = index,
                    SelectedValue = selected,
                    AvailableValues = new[]
                    {
                        new ComboListAvailableValues { Key = "off", Value = new Value { Type = ValueEnum.UInt8, UInt8Value = "0" } },
                        new ComboListAvailableValues { Key = "on", Value = new Value { Type = ValueEnum.UInt8, UInt8Value = "1" } },
                    },
                },
            };
        }

        private static Gauge NewGauge(params GuiElement[] elements)
        {
            return new Gauge
            {
                GeneralInfo = new GaugeGeneralInfo { GaugeName = "A2C38335500" },
                GaugeInfo = new GaugeGaugeInfo { Subgroupbox = new[] { new Subgroupbox { GuiElement = elements.Take(1).ToArray() } } },
                DisplayInfo = new GaugeDisplayInfo { Subgroupbox = new[] { new Subgroupbox { GuiElement = elements.Skip(1).Take(1).ToArray() } } },
                SourceInfo = new GaugeSourceInfo { Subgroupbox = new[] { new Subgroupbox { GuiElement = elements.Skip(2).ToArray() } } },
            };
        }

        [Fact]
        public void ElementsAreFoundByIdAndIndexInEverySection()
        {
            Gauge gauge = NewGauge(Single(1, 0xFD01, ValueEnum.UInt8, "1"), Combo(2, 0xFD02, "on"), Single(3, 0xFD03, ValueEnum.UInt16, "3"));

            Assert.Equal(new List<int> { 1, 2, 3 }, gauge.GetAllGaugeIds());
            Assert.Equal(2, gauge.GetGuiElementFromId(2).ComboList.ComboId);
            Assert.Equal(3, gauge.getGuiElementFromIndex(0xFD03).SingleItem.ItemId);
            Assert.Equal(0xFD03, gauge.GetGuiElementFromId(3).GetIndex());
            // A combo reports the type of its available values, UInt8 here.
            Assert.Equal(ValueEnum.UInt8, gauge.GetGuiElementFromId(2).GetValueType());
            Assert.Equal("Item 3", gauge.GetGuiElementFromId(3).GetName());
            // An unknown id gives null, and a gauge with no elements gives a null id list, not an
            // empty one.
            Assert.Null(gauge.GetGuiElementFromId(9));
            Assert.Null(NewGauge().GetAllGaugeIds());
        }

        [Fact]
        public void ExtractedValuesSetBackIntoACopy()
        {
            ValueEnum[] types = { ValueEnum.Bool, ValueEnum.Int8, ValueEnum.UInt8, ValueEnum.Int16, ValueEnum.UInt16, ValueEnum.Int32, ValueEnum.UInt32, ValueEnum.Int64, ValueEnum.UInt64, ValueEnum.Double };
            // Several values lie outside the items' range of 0 to 100, yet extraction and
            // SetGaugeInfo are expected to succeed with them.
            string[] values = { "True", "-5", "200", "-300", "4660", "-70000", "70000", "-5000000000", "5000000000", "2.5" };
            // The combo comes first, so it lands in GaugeInfo; the Bool item goes to DisplayInfo
            // and the other nine items to SourceInfo.
            List<GuiElement> elements = new List<GuiElement> { Combo(100, 0xFE00, "on") };
            for (int i = 0; i < types.Length; i++)
            {
                elements.Add(Single(i + 1, (ushort)(0xFD00 + i), types[i], values[i]));
            }
            Gauge gauge = NewGauge(elements.ToArray());
            List<int> ids = gauge.GetAllGaugeIds();

            List<Data> data = gauge.ExtractGaugeInfo(ids);
            // Id 5 is UInt16 4660, which is 0x1234, so little-endian storage puts the low byte
            // 0x34 first. The combo's "on" gives its mapped value 1 in one byte.
            Assert.Equal(new byte[] { 0x34, 0x12 }, data.Single(d => d.Id == 5).Value);
            Assert.Equal(new byte[] { 1 }, data.Single(d => d.Id == 100).Value);

            // The copy is changed to zeros without touching the original, then set back.
            Gauge copy = gauge.Copy();
            // Builds a gauge with the same ids and indexes but with zero, False or off values,
            // whose extracted data is then written into the copy.
            Gauge zeros = NewGauge(elements.Select(e => e.ComboList != null
                ? Combo(100, 0xFE00, "off")
                : Single(e.SingleItem.ItemId, e.SingleItem.ItemIndex, e.SingleItem.ItemValue.Type, e.SingleItem.ItemValue.Type == ValueEnum.Bool ? "False" : "0")).ToArray());
            Assert.Equal(GaugeExtensions.Status.SUCCESS, copy.SetGaugeInfo(zeros.ExtractGaugeInfo(ids)));
            Assert.Equal("off", copy.GetGuiElementFromId(100).ComboList.SelectedValue);
            // The original still shows "on", so Copy does not share the combo with the gauge it
            // was taken from.
            Assert.Equal("on", gauge.GetGuiElementFromId(100).ComboList.SelectedValue);

            Assert.Equal(GaugeExtensions.Status.SUCCESS, copy.SetGaugeInfo(data));
            Assert.Equal("on", copy.GetGuiElementFromId(100).ComboList.SelectedValue);
            Assert.True(copy.GetGuiElementFromId(1).SingleItem.ItemValue.BoolValue);
            // Range(2, 9) gives ids 2 to 10, the nine non-Bool items, whose text must match the
            // original strings after the round trip.
            Assert.Equal(values.Skip(1), Enumerable.Range(2, 9).Select(id => ValueText(copy.GetGuiElementFromId(id).SingleItem.ItemValue)));

            Gauge bigEndian = NewGauge(Single(1, 0xFD00, ValueEnum.UInt16, "4660", littleEndian: false));
            // Big-endian storage puts 0x12 first, and a UInt16 takes two bytes whatever the byte
            // order.
            Assert.Equal(new byte[] { 0x12, 0x34 }, bigEndian.ExtractGaugeInfo(new List<int> { 1 })[0].Value);
            Assert.Equal(2u, bigEndian.GetGuiElementFromId(1).SingleItem.ItemValue.GetDataLengthFromVal());
        }

        [Fact]
        public void PicturePathsTakePartAndUnknownIdsFail()
        {
            GuiElement picture = new GuiElement { PicturePath = new PicturePath { ItemId = 7, ItemIndex = 0xFD01, ItemValue = new Value { Type = ValueEnum.String, StringValue = "logo.bmp" } } };
            Gauge gauge = NewGauge(Single(1, 0xFD10, ValueEnum.UInt8, "1"), picture);

            Data extracted = gauge.ExtractGaugeInfo(new List<int> { 7 }).Single();
            Assert.Equal(7, extracted.Id);
            Assert.Equal(0xFD01, extracted.Index);

            // Setting 792 zero bytes into the picture's string leaves it empty.
            Assert.Equal(GaugeExtensions.Status.SUCCESS, gauge.SetGaugeInfo(new List<Data> { new Data { Id = 7, Value = new byte[792] } }));
            Assert.Equal(string.Empty, picture.PicturePath.ItemValue.StringValue);
            // Id 9 matches no element, so SetGaugeInfo reports FAILED.
            Assert.Equal(GaugeExtensions.Status.FAILED, gauge.SetGaugeInfo(new List<Data> { new Data { Id = 9, Value = new byte[] { 1 } } }));
        }

        private static string ValueText(Value value)
        {
            // A non-Bool item has exactly one typed text field set, so Single picks it. On a Bool
            // item every text field is null and Single would throw.
            return new[] { value.Int8Value, value.UInt8Value, value.Int16Value, value.UInt16Value, value.Int32Value, value.UInt32Value, value.Int64Value, value.UInt64Value, value.DoubleValue }.Single(v => v != null);
        }

        [Fact]
        public void TextBoxValuesAreCheckedAgainstTypeAndRange()
        {
            Gauge gauge = NewGauge(Single(1, 0xFD01, ValueEnum.UInt8, "10", operation: "x*2"));
            bool answer = false;

            // 100 is the top of the range, while 101 lies above it, 1.5 is not a whole number for
            // a UInt8, and "ten" is not a number. The answer flag is not checked here.
            Assert.Equal(GaugeExtensions.Status.SUCCESS, gauge.IsDoubleUpDownValueValid(1, "100", ref answer));
            Assert.Equal(GaugeExtensions.Status.FAILED, gauge.IsDoubleUpDownValueValid(1, "101", ref answer));
            Assert.Equal(GaugeExtensions.Status.FAILED, gauge.IsDoubleUpDownValueValid(1, "1.5", ref answer));
            Assert.Equal(GaugeExtensions.Status.FAILED, gauge.IsDoubleUpDownValueValid(1, "ten", ref answer));

            // With stored 10 and operation x*2, entering 20 counts as unchanged and entering 10 as
            // changed, so the entered text is compared with the stored value after the operation
            // is applied.
            Assert.Equal(GaugeExtensions.Status.SUCCESS, gauge.HasItemValueBeenChanged(1, "20", ref answer));
            Assert.False(answer);
            Assert.Equal(GaugeExtensions.Status.SUCCESS, gauge.HasItemValueBeenChanged(1, "10", ref answer));
            Assert.True(answer);
            Assert.Equal(GaugeExtensions.Status.FAILED, gauge.HasItemValueBeenChanged(9, "10", ref answer));
        }

        [Fact]
        public void ProductNumberGivesVariantAndType()
        {
            Assert.Equal(GaugeVariant.Fuel_Gauge, GaugeExtensions.getGaugeVariantFromProductNumber("A2C38335500"));
            // NewGauge always names its gauge A2C38335500, so getGaugeVariant gives the same
            // variant as that product number.
            Assert.Equal(GaugeVariant.Fuel_Gauge, NewGauge().getGaugeVariant());
            Assert.Equal(GaugeType.Tank_level, GaugeVariant.Fuel_Gauge.GetGaugeType());
            Assert.Equal(GaugeType.Tachometer, GaugeExtensions.getGaugeVariantFromProductNumber("A2C38328000").GetGaugeType());
            // A product number with no known variant maps to Not_Used, whose gauge type is
            // Unknown.
            Assert.Equal(GaugeVariant.Not_Used, GaugeExtensions.getGaugeVariantFromProductNumber("A2C00000000"));
            Assert.Equal(GaugeType.Unknown, GaugeVariant.Not_Used.GetGaugeType());
        }

        [Fact]
        public void OptionsAreSearchedInEveryGroup()
        {
            Options options = new Options
            {
                General = new[] { new Subgroupbox { GuiElement = new[] { Single(1, 1, ValueEnum.UInt8, "1") } } },
                Log = new[] { new Subgroupbox { GuiElement = new[] { Combo(2, 2, "on") } } },
            };
            // getGuiElement finds ids in both the General and the Log group, and gives null for an
            // id in neither.
            Assert.Equal(1, options.getGuiElement(1).SingleItem.ItemId);
            Assert.Equal(2, options.getGuiElement(2).ComboList.ComboId);
            Assert.Null(options.getGuiElement(3));
        }
    }
}
