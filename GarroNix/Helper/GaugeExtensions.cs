/*
 * Connects the gauge XML object model with the GUI and with raw byte values. It picks localized
 * names by the current thread's two-letter language code. It maps product-number strings to
 * variants and variants to gauge types. It finds GUI elements by id or index across the GaugeInfo,
 * DisplayInfo and SourceInfo tabs, always in that order. ExtractGaugeInfo turns a list of ids into
 * Data records whose values are byte arrays, and SetGaugeInfo, HasItemValueBeenChanged and the
 * range check resolve ids the same way and then branch on whether the element is a SingleItem,
 * ComboList or PicturePath. Most failures are logged and returned as null or Status.FAILED instead
 * of being thrown; the only shared state is the static XmlSerializer that Copy uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using com.peldeno.util.logging;
using com.peldeno.util.logging.config;

namespace GarroNix.Helper
{
    /// <summary>
    /// Methods to handle all messages between GUI and XML
    /// </summary>
    public static class GaugeExtensions
    {
        /// <summary>
        /// Resulttype for all public methods
        /// </summary>
        public enum Status
        {
            /// <summary>
            /// First member, so it has value zero and a Status that was never assigned reads as
            /// SUCCESS.
            /// </summary>
            SUCCESS,
            FAILED
        };

        /// <summary>
        /// Get language dependent gauge type as string
        /// </summary>
        /// <param name="gauge">Gauge object</param>
        /// <returns>Gauge type string</returns>
        public static string GetGaugeType(this GarroNix.XML.Gauge gauge)
        {
            // Stays empty when GaugeInfo.GaugeType is null, so callers get "" in that case; if
            // GaugeType is present, the selected language field is returned as it is, even when it
            // is null.
            string result = String.Empty;

            if (gauge.GaugeInfo.GaugeType != null)
            {
                // Uses only the language part of the current thread culture, so "de-AT" and
                // "de-DE" both give "de" and select the DE text.
                switch (System.Threading.Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName)
                {
                    case "en":
                        result = gauge.GaugeInfo.GaugeType.EN;
                        break;

                    case "de":
                        result = gauge.GaugeInfo.GaugeType.DE;
                        break;

                    case "fr":
                        result = gauge.GaugeInfo.GaugeType.FR;
                        break;

                    case "hu":
                        result = gauge.GaugeInfo.GaugeType.HU;
                        break;

                    // Any language without its own field, such as "it" or "es", falls back to the
                    // English text.
                    default:
                        result = gauge.GaugeInfo.GaugeType.EN;
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Get the sensor type from the sensor variant
        /// </summary>
        /// <param name="gaugeVariant">Provided gauge variant</param>
        /// <returns>The sensor type</returns>
        public static GaugeType GetGaugeType(this GaugeVariant gaugeVariant)
        {
            // Every branch below assigns a value, so this start value only shows the fallback that
            // the log check below relies on.
            GaugeType result = GaugeType.Unknown;

            // The mapping can't be reversed: Tachometer_without_display and
            // Tachometer_with_display both give Tachometer, so a GaugeType alone can't recover the
            // display variant.
            switch (gaugeVariant)
            {
                case GaugeVariant.Not_Used:
                    result = GaugeType.Unknown;
                    break;

                case GaugeVariant.Fuel_Gauge:
                    result = GaugeType.Tank_level;
                    break;

                case GaugeVariant.AUX_Voltmeter:
                    result = GaugeType.Voltmeter;
                    break;

                case GaugeVariant.AUX_Pyrometer:
                    result = GaugeType.Pyrometer;
                    break;

                case GaugeVariant.AUX_Ammeter:
                    result = GaugeType.Amperemeter;
                    break;

                case GaugeVariant.AUX_PressureOil:
                    result = GaugeType.Pressure_Oil;
                    break;

                case GaugeVariant.AUX_WaterTemp:
                    result = GaugeType.Temperature_Water;
                    break;

                case GaugeVariant.AUX_EngineOilTemp:
                    result = GaugeType.Temperature_Engine_Oil;
                    break;

                case GaugeVariant.AUX_PressureAir:
                    result = GaugeType.Pressure_Air;
                    break;

                case GaugeVariant.AUX_PressureBrake:
                    result = GaugeType.Pressure_Brake;
                    break;

                case GaugeVariant.AUX_PressureGear:
                    result = GaugeType.Pressure_Gear;
                    break;

                case GaugeVariant.AUX_PressureTurbo:
                    result = GaugeType.Pressure_Turbo;
                    break;

                case GaugeVariant.AUX_HydraulicTemp:
                    result = GaugeType.Temperature_Hydraulic;
                    break;

                case GaugeVariant.AUX_CylinderTemp:
                    result = GaugeType.Temperature_Cylinder;
                    break;

                case GaugeVariant.AUX_DieselExhaustFluid:
                    result = GaugeType.Diesel_Exhaust_Fluid;
                    break;

                case GaugeVariant.Tachometer_without_display:
                    result = GaugeType.Tachometer;
                    break;

                case GaugeVariant.Speedometer_with_display:
                    result = GaugeType.Speedometer;
                    break;

                case GaugeVariant.Tachometer_with_display:
                    result = GaugeType.Tachometer;
                    break;

                default:
                    result = GaugeType.Unknown;
                    break;
            }

            // An explicit Not_Used and any variant missing from the switch both end here and log
            // the variant name after the translated message, for example the message followed by
            // "Not_Used".
            if(result == GaugeType.Unknown)
            {
                Log.Write(Localization.TranslateXml.GetValue("XML_GivenSensorVariantDoesNotExist")+gaugeVariant.ToString(), LogConfig.CAT_CTRL, Log.LogLevel.Error);
            }

            return result;
        }

        /// <summary>
        /// Get the gui element that fits to the given indentifier
        /// </summary>
        /// <param name="gauge">Gauge oject</param>
        /// <param name="Id">The indentifier</param>
        /// <returns>The gui element that fits to the given indentifier</returns>
        public static GarroNix.XML.GuiElement GetGuiElementFromId(this GarroNix.XML.Gauge gauge, int Id)
        {
            // Searches the tabs in a fixed order: GaugeInfo, then DisplayInfo, then SourceInfo.
            // The first tab that contains the id wins, so if an id appears in two tabs, the
            // element from the earlier tab is returned.
            GarroNix.XML.GuiElement result = null;
            bool found = false;

            // found is still false at this first check; in the later checks it makes them skip the
            // remaining tabs once a match has been taken.
            if (gauge.GaugeInfo != null && !found)
            {
                if (gauge.GaugeInfo.Subgroupbox != null)
                {
                    result = gauge.GaugeInfo.Subgroupbox.getGuiElementFromIdSubgroupbox(Id);
                    if (result != null)
                    {
                        found = true;
                    }
                }
            }
            if (gauge.DisplayInfo != null && !found)
            {
                if (gauge.DisplayInfo.Subgroupbox != null)
                {
                    result = gauge.DisplayInfo.Subgroupbox.getGuiElementFromIdSubgroupbox(Id);
                    if (result != null)
                    {
                        found = true;
                    }
                }
            }
            if (gauge.SourceInfo != null && !found)
            {
                if (gauge.SourceInfo.Subgroupbox != null)
                {
                    result = gauge.SourceInfo.Subgroupbox.getGuiElementFromIdSubgroupbox(Id);
                    if (result != null)
                    {
                        found = true;
                    }
                }
            }
            // Logs the missing id with the translated message and returns null. Callers such as
            // SetGaugeInfo and HasItemValueBeenChanged test for null and do not log again.
            if (result == null)
            {
                Log.Write(Localization.TranslateXml.GetValue("XML_GivenIdDoesNotExist") +Id.ToString(), LogConfig.CAT_CTRL, Log.LogLevel.Error);

            }
            return result;
        }

        /// <summary>
        /// Get the gui element that fits to the given indentifier
        /// </summary>
        /// <param name="subgroupboxList">All subgroupboxes from a tab in the gui</param>
        /// <param name="Id">The indentifier</param>
        /// <returns>The gui element that fits to the given indentifier</returns>
        private static GarroNix.XML.GuiElement getGuiElementFromIdSubgroupbox(this GarroNix.XML.Subgroupbox[] subgroupboxList, int Id)
        {
            // Each tab's Subgroupbox array is searched here. The result stays null when no element
            // matches or when the array is empty.
            GarroNix.XML.GuiElement result = null;
            bool found = false;
            // The outer loop keeps running over the remaining subgroupboxes after a match, but the
            // found flag below stops it from searching them, so the first match in array order is
            // kept.
            foreach (GarroNix.XML.Subgroupbox Subgroupbox in subgroupboxList)
            {
                // Subgroupboxes without any GuiElement entries are skipped rather than
                // dereferenced.
                if (Subgroupbox.GuiElement != null && !found)
                {
                    foreach (GarroNix.XML.GuiElement item in Subgroupbox.GuiElement)
                    {
                        // An element is treated as only one kind, tested in the order SingleItem,
                        // ComboList, PicturePath. If SingleItem is set, its ComboList or
                        // PicturePath id is never compared.
                        if (item.SingleItem != null)
                        {
                            // On a non-matching id, continue moves on to the next element in the
                            // same subgroupbox; on a match, break ends this subgroupbox's loop and
                            // found prevents any further search.
                            if (item.SingleItem.ItemId != Id)
                            {
                                continue;
                            }
                            result = item;

                            found = true;
                            break;
                        }
                        else if (item.ComboList != null)
                        {
                            if (item.ComboList.ComboId != Id)
                            {
                                continue;
                            }
                            result = item;

                            found = true;
                            break;
                        }
                        else if (item.PicturePath != null)
                        {
                            // For a PicturePath the id is taken from PicturePath.ItemId, and an
                            // element with no kind set at all is passed over.
                            if (item.PicturePath.ItemId == Id)
                            {
                                result = item;

                                found = true;
                                break;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Get the GUI element that fits to the given index
        /// </summary>
        /// <param name="gauge">Gauge oject</param>
        /// <param name="Index">The index</param>
        /// <returns>The GUI element that fits to the given index</returns>
        public static GarroNix.XML.GuiElement getGuiElementFromIndex(this GarroNix.XML.Gauge gauge, int Index)
        {
            // Mirrors GetGuiElementFromId but matches the index fields (ItemIndex or ComboIndex)
            // instead of the id fields, in the same tab order GaugeInfo, DisplayInfo, SourceInfo.
            GarroNix.XML.GuiElement result = null;
            bool found = false;

            // As in the id lookup, the first tab with a match wins, so an index used in more than
            // one tab resolves to the earlier tab's element.
            if (gauge.GaugeInfo != null && !found)
            {
                if (gauge.GaugeInfo.Subgroupbox != null)
                {
                    result = gauge.GaugeInfo.Subgroupbox.getGuiElementFromIndexSubgroupbox(Index);
                    if (result != null)
                    {
                        found = true;
                    }
                }
            }
            if (gauge.DisplayInfo != null && !found)
            {
                if (gauge.DisplayInfo.Subgroupbox != null)
                {
                    result = gauge.DisplayInfo.Subgroupbox.getGuiElementFromIndexSubgroupbox(Index);
                    if (result != null)
                    {
                        found = true;
                    }
                }
            }
            if (gauge.SourceInfo != null && !found)
            {
                if (gauge.SourceInfo.Subgroupbox != null)
                {
                    result = gauge.SourceInfo.Subgroupbox.getGuiElementFromIndexSubgroupbox(Index);
                    if (result != null)
                    {
                        found = true;
                    }
                }
            }
            if (result == null)
            {
                // Logs the missing index with the translated message and returns null, leaving the
                // null check to the caller.
                Log.Write(Localization.TranslateXml.GetValue("XML_GivenIndexDoesNotExist")+Index.ToString(), LogConfig.CAT_CTRL, Log.LogLevel.Error);
            }
            return result;
        }

        /// <summary>
        /// Get the GUI element that fits to the given index
        /// </summary>
        /// <param name="subgroupboxList">All subgroupboxes from a tab in the gui</param>
        /// <param name="Index">The index</param>
        /// <returns>The GUI element that fits to the given index</returns>
        private static GarroNix.XML.GuiElement getGuiElementFromIndexSubgroupbox(this GarroNix.XML.Subgroupbox[] subgroupboxList, int Index)
        {
            // Same scan order and stop rule as the id helper: first matching element in
            // subgroupbox order, then found blocks further subgroupboxes.
            GarroNix.XML.GuiElement result = null;
            bool found = false;
            foreach (GarroNix.XML.Subgroupbox Subgroupbox in subgroupboxList)
            {
                if (Subgroupbox.GuiElement != null && !found)
                {
                    foreach (GarroNix.XML.GuiElement item in Subgroupbox.GuiElement)
                    {
                        // The kind order decides which index field is compared:
                        // SingleItem.ItemIndex, else ComboList.ComboIndex, else
                        // PicturePath.ItemIndex.
                        if (item.SingleItem != null)
                        {
                            if (item.SingleItem.ItemIndex != Index)
                            {
                                continue;
                            }
                            result = item;

                            found = true;
                            break;
                        }
                        else if (item.ComboList != null)
                        {
                            if (item.ComboList.ComboIndex != Index)
                            {
                                continue;
                            }
                            result = item;

                            found = true;
                            break;
                        }
                        else if (item.PicturePath != null)
                        {
                            // Elements without SingleItem, ComboList or PicturePath never match
                            // and are skipped.
                            if (item.PicturePath.ItemIndex == Index)
                            {
                                result = item;

                                found = true;
                                break;
                            }
                        }
                    }
                }
            }
            return result;
        }
        
        /// <summary>
        /// Return the list of all ids corresponding to a target gauge
        /// </summary>
        /// <param name="target">The target gauge</param>
        /// <returns>The list of all ids</returns>
        public static List<int> GetAllGaugeIds(this GarroNix.XML.Gauge target)
        {
            // Ids are appended in tab order (GaugeInfo, DisplayInfo, SourceInfo), and in
            // subgroupbox and element order within each tab. Duplicates are kept as they are.
            List<int> IdList = new List<int>();

            // The GaugeInfo tab adds only SingleItem and ComboList ids, while the DisplayInfo and
            // SourceInfo blocks below also add PicturePath ids.
            if (target.GaugeInfo != null && target.GaugeInfo.Subgroupbox != null)
            {
                foreach (GarroNix.XML.Subgroupbox Subgroupbox in target.GaugeInfo.Subgroupbox)
                {
                    if (Subgroupbox.GuiElement != null)
                    {
                        // The kind is chosen by the same priority as in the lookups, so each
                        // element adds at most one id.
                        foreach (GarroNix.XML.GuiElement item in Subgroupbox.GuiElement)
                        {
                            if (item.SingleItem != null)
                            {
                                IdList.Add(item.SingleItem.ItemId);
                            }
                            else if (item.ComboList != null)
                            {
                                IdList.Add(item.ComboList.ComboId);
                            }
                            else if (item.PicturePath != null)
                            {
                                /* Enum Combobox used for this purpose */
                            }
                        }
                    }
                }
            }
            // Tabs whose info object or Subgroupbox array is null are skipped, so a gauge may
            // contribute ids from any subset of the three tabs.
            if (target.DisplayInfo != null && target.DisplayInfo.Subgroupbox != null)
            {
                foreach (GarroNix.XML.Subgroupbox Subgroupbox in target.DisplayInfo.Subgroupbox)
                {
                    if (Subgroupbox.GuiElement != null)
                    {
                        foreach (GarroNix.XML.GuiElement item in Subgroupbox.GuiElement)
                        {
                            if (item.SingleItem != null)
                            {
                                IdList.Add(item.SingleItem.ItemId);
                            }
                            else if (item.ComboList != null)
                            {
                                IdList.Add(item.ComboList.ComboId);
                            }
                            else if (item.PicturePath != null)
                            {
                                IdList.Add(item.PicturePath.ItemId);
                            }
                        }
                    }
                }
            }
            if (target.SourceInfo != null && target.SourceInfo.Subgroupbox != null)
            {
                foreach (GarroNix.XML.Subgroupbox Subgroupbox in target.SourceInfo.Subgroupbox)
                {
                    if (Subgroupbox.GuiElement != null)
                    {
                        foreach (GarroNix.XML.GuiElement item in Subgroupbox.GuiElement)
                        {
                            if (item.SingleItem != null)
                            {
                                IdList.Add(item.SingleItem.ItemId);
                            }
                            else if (item.ComboList != null)
                            {
                                IdList.Add(item.ComboList.ComboId);
                            }
                            else if (item.PicturePath != null)
                            {
                                IdList.Add(item.PicturePath.ItemId);
                            }
                        }
                    }
                }
            }
            // An empty result is turned into null instead of an empty list. ExtractGaugeInfo
            // iterates its IdList directly, so callers must check for null before passing the list
            // on.
            if (IdList.Count == 0)
            {
                Log.Write(Localization.TranslateXml.GetValue("XML_SensorHasNoIds"), LogConfig.CAT_CTRL, Log.LogLevel.Error);
                IdList = null;
            }
            return IdList;
        }

        /// <summary>
        /// Returns the param list corresponding to the id list from a target gauge
        /// </summary>
        /// <param name="target">The target gauge</param>
        /// <param name="IdList">The target id</param>
        /// <returns>The param value</returns>
        public static List<Data> ExtractGaugeInfo(this GarroNix.XML.Gauge target, List<int> IdList)
        {
            // Builds one Data entry for each id, in the same order as IdList. For example, the ids
            // [3, 7] give two entries whose Id fields are 3 and 7.
            GarroNix.XML.GuiElement guiElement;
            List<Data> dataList = new List<Data>();
            foreach (int id in IdList)
            {
                // default(Data) starts every field at its default, so BitOffset and ByteOffset
                // stay 0 unless the element has a super value node.
                Data data = default(Data);
                // Set explicitly so that an element without a super value reports Not_Used,
                // whatever enum member happens to have value zero.
                data.SuperValueType = GarroNix.XML.ValueEnum.Not_Used;
                // Each id triggers a full tab search through GetGuiElementFromId, so the cost
                // grows with the number of ids times the number of elements.
                guiElement = target.GetGuiElementFromId(id);
                if (guiElement.SingleItem != null)
                {
                    data.Id = guiElement.SingleItem.ItemId;
                    data.Index = guiElement.SingleItem.ItemIndex;
                    // The bytes come from getSingleItemValue, which gives null when conversion
                    // fails or the type is String, so Value can be null here.
                    data.Value = guiElement.SingleItem.getSingleItemValue();
                    data.ValueType = guiElement.SingleItem.ItemValue.Type;

                    if (guiElement.SingleItem.ItemSuperValue != null)
                    {
                        data.BitOffset = guiElement.SingleItem.ItemSuperValue.BitOffset;
                        data.ByteOffset = guiElement.SingleItem.ItemSuperValue.ByteOffset;
                        // The super value's own type is stored apart from ValueType, so a caller
                        // can tell the item's value type from the super value's type.
                        data.SuperValueType = guiElement.SingleItem.ItemSuperValue.Value.Type;
                    }
                }
                else if (guiElement.ComboList != null)
                {
                    data.Id = guiElement.ComboList.ComboId;
                    data.Index = guiElement.ComboList.ComboIndex;
                    data.Value = guiElement.ComboList.getComboListValue();
                    // The combo's value type is read from the first available option, so every
                    // option of one combo is expected to share that type.
                    data.ValueType = guiElement.ComboList.AvailableValues[0].Value.Type;

                    if (guiElement.ComboList.ComboSuperValue != null)
                    {
                        data.BitOffset = guiElement.ComboList.ComboSuperValue.BitOffset;
                        data.ByteOffset = guiElement.ComboList.ComboSuperValue.ByteOffset;
                        data.SuperValueType = guiElement.ComboList.ComboSuperValue.Value.Type;
                    }
                }
                else if (guiElement.PicturePath != null)
                {
                    // A PicturePath supplies only its id and index: Value stays null and the value
                    // types keep their defaults.
                    data.Id = guiElement.PicturePath.ItemId;
                    data.Index = guiElement.PicturePath.ItemIndex;
                }
                dataList.Add(data);
            }
            // This list is empty only when IdList is empty, because each id adds exactly one
            // entry. That case is logged and returned as null, in line with GetAllGaugeIds.
            if (dataList.Count == 0)
            {
                Log.Write(Localization.TranslateXml.GetValue("XML_IdsDoNotCorrespond"), LogConfig.CAT_CTRL, Log.LogLevel.Error);
                dataList = null;
            }
            return dataList;
        }

        /// <summary>
        /// Change the value of an item in the XML structure/gauge  using the incoming param
        /// </summary>
        /// <param name="target">The target gauge</param>
        /// <param name="dataList">The list of params to change</param>
        /// <returns>Status</returns>
        public static Status SetGaugeInfo(this GarroNix.XML.Gauge target, List<Data> dataList)
        {
            // Stays SUCCESS unless some item fails to resolve or convert.
            Status result = Status.SUCCESS;
            Status itemStatus = Status.SUCCESS;
            // Applies the entries in list order and stops at the first failure. Entries written
            // before the failure stay changed, because nothing is undone.
            foreach (Data param in dataList)
            {
                GarroNix.XML.GuiElement guiElement = target.GetGuiElementFromId(param.Id);
                // An id that no tab contains counts as a failure; GetGuiElementFromId has already
                // logged the id itself.
                if (guiElement == null)
                {
                    itemStatus = Status.FAILED;
                }
                else if (guiElement.SingleItem != null)
                {
                    // The byte array is interpreted according to the stored SingleItem type, so
                    // the Data entry's own ValueType is not used here.
                    itemStatus = guiElement.setSingleItemValue(param.Value);

                }
                else if (guiElement.ComboList != null)
                {
                    itemStatus = guiElement.setComboListValue(param.Value);
                }
                else
                {
                    // Every element that is neither a SingleItem nor a ComboList goes here, and
                    // the PicturePath setter ignores the incoming bytes.
                    itemStatus = guiElement.setPicturePathValue(param.Value);
                }
                if (itemStatus == Status.FAILED)
                {
                    // Only a generic message is logged here; the setters have already logged the
                    // specific conversion or match problem.
                    Log.Write(Localization.TranslateXml.GetValue("XML_SetSensorInfoFailed"), LogConfig.CAT_CTRL, Log.LogLevel.Error);
                    result = Status.FAILED;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the sensor index of a GUIElement
        /// </summary>
        /// <param name="item">The GUI element</param>
        /// <returns>The index</returns>
        public static int GetIndex(this GarroNix.XML.GuiElement item)
        {
            // Returns the index by the same kind priority as the lookups: SingleItem, then
            // ComboList, otherwise PicturePath.
            int result = 0;

            if (item.SingleItem != null)
            {
                result = item.SingleItem.ItemIndex;
            }
            else if (item.ComboList != null)
            {
                result = item.ComboList.ComboIndex;
            }
            else
            {
                result = item.PicturePath.ItemIndex;
            }

            // An index of 0 is taken to mean the element has no index. It is logged, but 0 is
            // still returned to the caller.
            if (result == 0)
            {
                Log.Write(Localization.TranslateXml.GetValue("XML_GuiElementHasNoIndex"), LogConfig.CAT_CTRL, Log.LogLevel.Error);
            }
            return result;
        }

        /// <summary>
        /// Gets the value type of a GUIElement
        /// </summary>
        /// <param name="item">The GUI element</param>
        /// <returns>The type</returns>
        public static GarroNix.XML.ValueEnum GetValueType(this GarroNix.XML.GuiElement item)
        {
            // Not_Used is also the result when any access below throws.
            GarroNix.XML.ValueEnum result = GarroNix.XML.ValueEnum.Not_Used;
            try
            {
                // The kind is found by which of the other two parts are null. Only SingleItem set
                // gives its ItemValue.Type, and only ComboList set gives the first option's type.
                if (item.ComboList == null && item.PicturePath == null)
                {
                    result = item.SingleItem.ItemValue.Type;
                }
                else if (item.SingleItem == null && item.PicturePath == null)
                {
                    result = item.ComboList.AvailableValues[0].Value.Type;
                }
                else
                {
                    // Everything else gives String: an element that is only a PicturePath, or one
                    // with more than one part set.
                    result = GarroNix.XML.ValueEnum.String;
                }
            }
            catch
            {
                // A missing ItemValue or Value node throws NullReferenceException, and an empty
                // AvailableValues array throws IndexOutOfRangeException. Both end here and give
                // Not_Used.
                Log.Write(Localization.TranslateXml.GetValue("XML_ItemValueTypeDoesNotExist"), LogConfig.CAT_CTRL, Log.LogLevel.Error);
                result = GarroNix.XML.ValueEnum.Not_Used;
            }
            return result;
        }

        /// <summary>
        /// Gets the name of a GUIElement
        /// </summary>
        /// <param name="item">The GUI element</param>
        /// <returns>The name</returns>
        public static string GetName(this GarroNix.XML.GuiElement item)
        {
            // The translated "not found" text is the result when no branch below assigns one.
            string result = Localization.TranslateXml.GetValue("XML_NameNotFound");
            try
            {

                if (item.SingleItem != null)
                {
                    // Uses the same language rule as GetGaugeType: the "en", "de", "fr" and "hu"
                    // codes get their own fields, and every other language falls back to EN.
                    switch (System.Threading.Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName)
                    {
                        case "en":
                            result = item.SingleItem.ItemName.EN;
                            break;

                        case "de":
                            result = item.SingleItem.ItemName.DE;
                            break;

                        case "fr":
                            result = item.SingleItem.ItemName.FR;
                            break;

                        case "hu":
                            result = item.SingleItem.ItemName.HU;
                            break;

                        default:
                            result = item.SingleItem.ItemName.EN;
                            break;
                    }
                }
                else if (item.ComboList != null)
                {
                    switch (System.Threading.Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName)
                    {
                        case "en":
                            result = item.ComboList.Name.EN;
                            break;

                        case "de":
                            result = item.ComboList.Name.DE;
                            break;

                        case "fr":
                            result = item.ComboList.Name.FR;
                            break;

                        case "hu":
                            result = item.ComboList.Name.HU;
                            break;

                        default:
                            result = item.ComboList.Name.EN;
                            break;
                    }
                }
                else if (item.PicturePath != null)
                {
                    switch (System.Threading.Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName)
                    {
                        case "en":
                            result = item.PicturePath.ItemName.EN;
                            break;

                        case "de":
                            result = item.PicturePath.ItemName.DE;
                            break;

                        case "fr":
                            result = item.PicturePath.ItemName.FR;
                            break;

                        case "hu":
                            result = item.PicturePath.ItemName.HU;
                            break;

                        default:
                            result = item.PicturePath.ItemName.EN;
                            break;
                    }
                }
                else
                {
                    // Reached when the element has none of the three parts set.
                    result = Localization.TranslateXml.GetValue("XML_NameNotFound");
                }
            }
            catch
            {
                // A missing ItemName or Name node ends here; the failure is logged and the "not
                // found" text is returned.
                Log.Write(Localization.TranslateXml.GetValue("XML_GetElementNameFailed"), LogConfig.CAT_CTRL, Log.LogLevel.Error);
                result = Localization.TranslateXml.GetValue("XML_NameNotFound");
            }
            return result;
        }

        /// <summary>
        /// Gets the sensor variant of a Gauge
        /// </summary>
        /// <param name="target">The gauge</param>
        /// <returns>The gauge variant</returns>
        public static GaugeVariant getGaugeVariant(this GarroNix.XML.Gauge target)
        {
            // The gauge's GeneralInfo.GaugeName is passed on as the product number, so the variant
            // depends only on that string.
            return getGaugeVariantFromProductNumber(target.GeneralInfo.GaugeName);
        }

        /// <summary>
        /// Gets the sensor variant from the product number
        /// </summary>
        /// <param name="productNumber">The product number</param>
        /// <returns>The gauge variant</returns>
        public static GaugeVariant getGaugeVariantFromProductNumber(string productNumber)
        {
            // Not_Used is also the result for the two product numbers below that are matched but
            // not assigned a variant.
            GaugeVariant result = GaugeVariant.Not_Used;

            try
            {
                // The match is an exact, case-sensitive string comparison. A null productNumber
                // matches no case label and goes to default, where it is logged as an empty
                // suffix.
                switch (productNumber)
                {
                    // Little amperemeter                     110.0 | 252.0
                    case "A2C38330700":       //(010-012V)   110 | 252V
                    case "A2C38330600":       //(110-184V)   110 | 252V
                    case "A2C38330900":       //(220-290V)   220 | 290V
                    case "A2C38330800":       //(200-275V)   200 | 275V
                        result = GaugeVariant.AUX_Ammeter;
                        break;


                    // FUEL GAUGE                  1.0 | 10.0
                    case "A2C38335500":             // 8 Fuel  10 digital
                    case "A2C38327500":             // 8 Fuel (160-184V)    100-190V
                        result = GaugeVariant.Fuel_Gauge;
                        break;

                    // FLEET GAUGE                 1.0 | 4.0
                    case "A2C38331000":             // 8 Norm  4Bar
                    case "A2C38331100":             // 8 Ital  4Bar
                    case "A2C38331200":             // 8 Frz   4Bar
                    case "A2C38331300":             // 8 Ger   4Bar
                    case "A2C38331400":             // 8 Russ  4Bar
                    case "A2C38331500":             // 8 Tur   4Bar
                    case "A2C39163000":             // 8 US    4Bar
                        // This second group is listed separately but gives the same Fuel_Gauge
                        // variant as the group above.
                        result = GaugeVariant.Fuel_Gauge;
                        break;


                    // AIR GAUGE                   1.4 | 11.0
                    case "A2C38334400":             // 8 Norm   10Bar
                        result = GaugeVariant.AUX_PressureAir;
                        break;

                    // BRAKE GAUGE                 1.0 | 16.0
                    case "A2C38334500":             // 8 Frz   16Bar
                    case "A2C38334800":             // 8 Tur   16Bar
                    case "A2C38327100":             // 8 Norm  16Bar
                    case "A2C38327300":             // 8 Ital  16Bar
                        result = GaugeVariant.AUX_PressureBrake;
                        break;


                    // GEAR GAUGE                  1.0 | 21.0
                    case "A2C38334600":             // 8 Norm       20Bar
                    case "A2C38327200":             // 8 Ital       20Bar
                    case "A2C38335000":             // 8 Frz        20Bar
                    case "A2C38327400":             // 8 Russ       20Bar
                        result = GaugeVariant.AUX_PressureGear;
                        break;

                    // OIL GAUGE                   1.0 | 12.0
                    case "A2C38333100":             // 8 Norm  12Bar
                    case "A2C38331700":             // 8 Ital  12Bar
                    case "A2C38326900":             // 8 Russ  12Bar
                    case "A2C38332400":             // 8 Frz   12Bar
                    case "A2C38333000":             // 8 Ger   12Bar
                    case "A2C38327000":             // 8 Gail  12Bar
                    case "A2C38332500":             // 8 Tur   12Bar
                    case "A2C38331600":             // 8 Hung  12Bar
                    case "A2C38332300":             // 8 US    12Bar
                    case "A2C38332700":             // 8 Burk  12Bar
                    case "A2C38331900":             // 8 Alg   12Bar
                    case "A2C38332000":             // 8 SudA  12Bar
                        result = GaugeVariant.AUX_PressureOil;
                        break;

                    // TURBOCHARGER GAUGE          0.8 | 2.4
                    case "A2C38334900":             // 4-24         0.8 | 2.4 Bar
                    case "A2C38334700":             // 8-60         0.8 | 6 Bar
                        result = GaugeVariant.AUX_PressureTurbo;
                        break;

                    // PYROMETER                   100 | 1200
                    case "A2C38330400":       // 8 & 5/10  100 | 900 Digit
                    case "A2C38330500":       // 8 & 5/10 (010-032V)  100 | 900Digit
                        result = GaugeVariant.AUX_Pyrometer;
                        break;

                    // SMART GAUGE (SPEEDO)        0 | 240
                    case "A2C38328600":       // 4 Norm.  240kmh
                    case "A2C38328500":       // 4 Germ.  240kmh
                    case "A2C38328400":       // 4 Fran.  240kmh
                    case "A2C38328300":       // 4 Dutc.  240kmh
                    case "A2C38328700":       // 4 Hung.  240kmh
                    case "A2C38329100":       // 4 Bulg.  240kmh
                    case "A2C38329200":       // 4 Kaza.  240kmh
                    case "A2C38329300":       // 4 Alge.  240kmh
                    case "A2C38329400":       // 4 Sudafr  240kmh
                    case "A2C38329500":       // 4 Tur.  240kmh
                    case "A2C38328800":       // 4 Greec  240kmh
                    case "A2C38328900":       // 4 Arab  240kmh
                    case "A2C38329000":       // 4 Arab Dig. 240kmh
                        // Every product number in this group gives the one speedometer variant, so
                        // GetGaugeType on the variant returns Speedometer for all of them.
                        result = GaugeVariant.Speedometer_with_display;
                        break;

                    // SMART GAUGE (TACHO)         100 | 3000
                    case "A2C38328200":       // 2 norm  3000rpm No disp
                    case "A2C38328100":       // 8 norm  3000rpm No disp
                        // Products without a display are kept apart from the display group below,
                        // although GetGaugeType later maps both groups to Tachometer.
                        result = GaugeVariant.Tachometer_without_display;
                        break;

                    case "A2C38328000":       // 8 norm 0°3300° With disp
                    case "A2C38327900":       // 4 norm 0°3300° With disp
                    case "A2C38330300":       // 5/10  100:10:200   Frz
                    case "A2C38329600":       // 4 Pol  3000rpm With disp
                    case "A2C38329700":       // 4 Fran 3000rpm With disp
                    case "A2C38329800":       // 4 Hung 3000rpm With disp
                    case "A2C38329900":       // 4 Bulg 3000rpm With disp
                    case "A2C38330000":       // 4 Kaza 3000rpm With disp
                    case "A2C38330100":       // 4 Alge 3000rpm With disp
                    case "A2C38330200":       // 4 SudafrEnhan. 3000rpm With disp
                        result = GaugeVariant.Tachometer_with_display;
                        break;

                    // TEMP CYLINDER               50 | 280
                    case "A2C38335200":             // 8 Norm   280°C
                    case "A2C38335300":             // 8 Norm   280°C
                        result = GaugeVariant.AUX_CylinderTemp;
                        break;

                    // TEMP HYDAULIC               40 | 160
                    case "A2C38335100":             // 8 Norm  160°C
                    case "A2C39163100":             // 8 US    160°C
                        result = GaugeVariant.AUX_HydraulicTemp;
                        break;

                    // TEMP ENGINE OIL             50 | 140
                    case "A2C38334200":       // 4 Norm  140°C
                    case "A2C38333800":       // 8 Norm  140°C
                    case "A2C38333900":       // 1 Pol   140°C dual
                    case "A2C38334300":             // 8 Norm  140°C   upper
                    case "A2C38334100":             // 8 Norm  140°C   lower
                        result = GaugeVariant.AUX_EngineOilTemp;
                        break;

                    // TEMP WATER                  50 | 120
                    case "A2C38333600":       // 4 Norm  120°C
                    case "A2C38333200":       // 4 Fra   120°C
                    case "A2C38333300":       // 4 Hung  120°C
                    case "A2C38333700":       // 8 Norm  120°C
                    case "A2C38333400":       // 8 Fran  120°C   Digit
                    case "A2C38333500":             // 8 Tur   120°C   Digit
                        result = GaugeVariant.AUX_WaterTemp;
                        break;

                    // VOLTMETER                   8 | 32
                    case "A2C38327700":       // 4 Norm  32V
                    case "A2C38327800":       // 4 US    32V  within; 10-32V
                        result = GaugeVariant.AUX_Voltmeter;
                        break;

                    // CHRONO                      12 |
                    case "A2C38327600":       // chrono clock
                        // Known product numbers that have no variant break out with Not_Used and
                        // without logging, unlike unknown numbers, which log an error.
                        break;

                    // AEB System                  12 |
                    case "A2C38335400":             // AEBS system
                        break;

                    default:
                        // Unknown product numbers are logged together with the number itself
                        // before Not_Used is returned.
                        Log.Write(Localization.TranslateXml.GetValue("XML_GivenSensorVariantDoesNotExist") + productNumber, LogConfig.CAT_CTRL, Log.LogLevel.Error);
                        result = GaugeVariant.Not_Used;
                        break;
                }
            }
            catch
            {
                Log.Write(Localization.TranslateXml.GetValue("XML_GetSensorVariantFailed"), LogConfig.CAT_CTRL, Log.LogLevel.Error);
                // Any exception in this lookup is logged with its own translated message and also
                // gives Not_Used.
                result = GaugeVariant.Not_Used;
            }
            return result;
        }

        /// <summary>
        /// Gets the value of a single item
        /// </summary>
        /// <param name="item">The itam which value is needed</param>
        /// <returns>The value</returns>
        private static byte[] getSingleItemValue(this GarroNix.XML.SingleItem item)
        {
            // Turns the item's stored text value into bytes according to ItemValue.Type. It
            // returns null on any conversion failure or for an unknown type.
            byte[] result = null;
            try
            {
                switch (item.ItemValue.Type)
                {
                    case GarroNix.XML.ValueEnum.Double:
                        // The text is parsed as a double and written as 8 bytes in BitConverter's
                        // platform byte order, before the endianness check below.
                        result = BitConverter.GetBytes(Convert.ToDouble(item.ItemValue.DoubleValue));
                        break;

                    case GarroNix.XML.ValueEnum.UInt8:
                        // The text is first parsed as a double, so "200" and "200.0" both work;
                        // Convert.ToByte rounds it and throws on out-of-range values. Example:
                        // "200" gives 200, then the short 200, then {0xC8,0x00}, and only the
                        // first byte {0xC8} is kept.
                        byte[] value8u = BitConverter.GetBytes(Convert.ToInt16(Convert.ToByte(Convert.ToDouble(item.ItemValue.UInt8Value))));
                        result = new byte[1];
                        Array.Copy(value8u, 0, result, 0, 1);
                        break;

                    case GarroNix.XML.ValueEnum.Int8:
                        // Example: "-3" gives the sbyte -3, then the short -3, then {0xFD,0xFF};
                        // keeping the first byte gives {0xFD}, the one-byte two's-complement form
                        // of -3.
                        byte[] value8i = BitConverter.GetBytes(Convert.ToInt16(Convert.ToSByte(Convert.ToDouble(item.ItemValue.Int8Value))));
                        result = new byte[1];
                        Array.Copy(value8i, 0, result, 0, 1);
                        break;

                    case GarroNix.XML.ValueEnum.Int16:
                        // The detour through double lets "2.0" be accepted; Convert.ToInt16 rounds
                        // fractions to the nearest even number ("2.5" gives 2) and throws
                        // OverflowException outside -32768..32767, which the catch turns into
                        // null.
                        result = BitConverter.GetBytes(Convert.ToInt16(Convert.ToDouble(item.ItemValue.Int16Value)));
                        break;

                    case GarroNix.XML.ValueEnum.UInt16:
                        result = BitConverter.GetBytes(Convert.ToUInt16(Convert.ToDouble(item.ItemValue.UInt16Value)));
                        break;

                    case GarroNix.XML.ValueEnum.Int32:
                        // The same parse, round and range rule applies to each wider integer type,
                        // which gives 4 bytes here and 8 bytes for the 64-bit cases.
                        result = BitConverter.GetBytes(Convert.ToInt32(Convert.ToDouble(item.ItemValue.Int32Value)));
                        break;

                    case GarroNix.XML.ValueEnum.UInt32:
                        result = BitConverter.GetBytes(Convert.ToUInt32(Convert.ToDouble(item.ItemValue.UInt32Value)));
                        break;

                    case GarroNix.XML.ValueEnum.Int64:
                        result = BitConverter.GetBytes(Convert.ToInt64(Convert.ToDouble(item.ItemValue.Int64Value)));
                        break;

                    case GarroNix.XML.ValueEnum.UInt64:
                        result = BitConverter.GetBytes(Convert.ToUInt64(Convert.ToDouble(item.ItemValue.UInt64Value)));
                        break;

                    case GarroNix.XML.ValueEnum.Bool:
                        // Bool is always a single byte, 1 for true and 0 for false.
                        result = new byte[1] { (item.ItemValue.BoolValue ? (byte)1 : (byte)0) };
                        break;

                    case GarroNix.XML.ValueEnum.ByteArray:
                        // Expects hyphen-separated hex pairs, the format BitConverter.ToString
                        // produces. For example "01-A2-FF" is parsed to {0x01,0xA2,0xFF} and then
                        // reversed to {0xFF,0xA2,0x01}.
                        string[] byteArray = item.ItemValue.ByteArrayValue.Split(new char[] { '-' });
                        result = new byte[byteArray.Length];
                        for (int i = 0; i < byteArray.Length; i++)
                        {
                            // A pair that is not valid hex throws FormatException and the method
                            // returns null.
                            result[i] = Convert.ToByte(byteArray[i], 16);
                        }
                        Array.Reverse(result);
                        break;

                    case GarroNix.XML.ValueEnum.String:
                        // No bytes are produced for String, so result stays null.
                        break;

                    default:
                        Log.Write(Localization.TranslateXml.GetValue("XML_ItemValueTypeDoesNotExist"), LogConfig.CAT_CTRL, Log.LogLevel.Error);
                        result = null;
                        break;
                }
                // When LittleEndian is false, the whole array is reversed. Example: Int16 300 is
                // {0x2C,0x01} on a little-endian platform and becomes {0x01,0x2C}.
                if (!item.ItemValue.LittleEndian)
                {
                    System.Array.Reverse(result);
                }
            }
            catch (Exception)
            {
                // Every exception, including range overflows and format errors, is logged and
                // turned into a null result.
                Log.Write(Localization.TranslateXml.GetValue("XML_GetItemValueFailed"), LogConfig.CAT_CTRL, Log.LogLevel.Error);
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Gets the value of a combobox item based on the chosen value option
        /// </summary>
        /// <param name="comboList">The combobox item which value is needed</param>
        /// <returns>The value</returns>
        private static byte[] getComboListValue(this GarroNix.XML.ComboList comboList)
        {
            // Finds the available option whose Key equals SelectedValue and converts that option's
            // value to bytes. The result is null when no key matches.
            byte[] result = null;
            try
            {
                string selectedValue = comboList.SelectedValue;
                // The loop does not stop at a match, so if two options share a key, the later
                // option's bytes are the ones returned.
                foreach (GarroNix.XML.ComboListAvailableValues comboList_AvailableValues in comboList.AvailableValues)
                {
                    if (comboList_AvailableValues.Key == selectedValue)
                    {
                        switch (comboList_AvailableValues.Value.Type)
                        {
                            case GarroNix.XML.ValueEnum.Double:
                                // Option values are converted straight from their text without the
                                // double step used for single items.
                                result = BitConverter.GetBytes(Convert.ToDouble(comboList_AvailableValues.Value.DoubleValue));
                                break;

                            case GarroNix.XML.ValueEnum.UInt8:
                                // Because there is no double step, Convert.ToByte parses the text
                                // as an integer: "5" works, while "5.0" throws FormatException and
                                // gives null.
                                byte[] value8u = BitConverter.GetBytes(Convert.ToInt16(Convert.ToByte((comboList_AvailableValues.Value.UInt8Value))));
                                result = new byte[1];
                                Array.Copy(value8u, 0, result, 0, 1);
                                break;

                            case GarroNix.XML.ValueEnum.Int8:
                                byte[] value8i = BitConverter.GetBytes(Convert.ToInt16(Convert.ToSByte((comboList_AvailableValues.Value.Int8Value))));
                                result = new byte[1];
                                Array.Copy(value8i, 0, result, 0, 1);
                                break;

                            case GarroNix.XML.ValueEnum.Int16:
                                // The same direct integer parse applies to each integer type, so
                                // option texts must be plain integers in range.
                                result = BitConverter.GetBytes(Convert.ToInt16((comboList_AvailableValues.Value.Int16Value)));
                                break;

                            case GarroNix.XML.ValueEnum.UInt16:
                                result = BitConverter.GetBytes(Convert.ToUInt16((comboList_AvailableValues.Value.UInt16Value)));
                                break;

                            case GarroNix.XML.ValueEnum.Int32:
                                result = BitConverter.GetBytes(Convert.ToInt32((comboList_AvailableValues.Value.Int32Value)));
                                break;

                            case GarroNix.XML.ValueEnum.UInt32:
                                result = BitConverter.GetBytes(Convert.ToUInt32((comboList_AvailableValues.Value.UInt32Value)));
                                break;

                            case GarroNix.XML.ValueEnum.Int64:
                                result = BitConverter.GetBytes(Convert.ToInt64((comboList_AvailableValues.Value.Int64Value)));
                                break;

                            case GarroNix.XML.ValueEnum.UInt64:
                                result = BitConverter.GetBytes(Convert.ToUInt64((comboList_AvailableValues.Value.UInt64Value)));
                                break;

                            case GarroNix.XML.ValueEnum.Bool:
                                result = new byte[1] { (comboList_AvailableValues.Value.BoolValue ? (byte)1 : (byte)0) };
                                break;

                            case GarroNix.XML.ValueEnum.ByteArray:
                                // Parses the hyphen-separated hex form and reverses it, as
                                // getSingleItemValue does.
                                string[] byteArraySingle = comboList_AvailableValues.Value.ByteArrayValue.Split(new char[] { '-' });
                                result = new byte[byteArraySingle.Length];
                                for (int i = 0; i < byteArraySingle.Length; i++)
                                {
                                    result[i] = Convert.ToByte(byteArraySingle[i], 16);
                                }
                                Array.Reverse(result);
                                break;

                            case GarroNix.XML.ValueEnum.String:
                                // String options produce no bytes, so result stays null.
                                break;

                            default:
                                Log.Write(Localization.TranslateXml.GetValue("XML_ItemValueTypeDoesNotExist"), LogConfig.CAT_CTRL, Log.LogLevel.Error);
                                result = null;
                                break;
                        }
                    }
                }
            }
            catch
            {
                // Conversion errors are logged and give null, so ExtractGaugeInfo stores a null
                // Value for the combo.
                Log.Write(Localization.TranslateXml.GetValue("XML_GetItemValueFailed"), LogConfig.CAT_CTRL, Log.LogLevel.Error);
                result = null;
            }
            if (result != null)
            {
                // Every non-null result is reversed here, with no endianness flag involved.
                // Example: Int16 300 is {0x2C,0x01} and becomes {0x01,0x2C}; a ByteArray option
                // "01-A2" is reversed twice and ends as {0x01,0xA2}.
                Array.Reverse(result);
            }
            return result;
        }

         /// <summary>
        /// Sets an incoming byte array as the value to a single item
        /// </summary>
        /// <param name="item">The itam which value should be set</param>
        /// <param name="value">The new bytearray value</param>
        /// <returns>Status</returns>
        private static Status setSingleItemValue(this GarroNix.XML.GuiElement item, byte[] value)
        {
            // Turns incoming bytes back into the item's stored text according to ItemValue.Type.
            // Multi-byte values are read from index 0 in BitConverter's platform order.
            Status result = Status.SUCCESS;
            try
            {
                switch (item.SingleItem.ItemValue.Type)
                {
                    case GarroNix.XML.ValueEnum.Double:
                        // Convert.ToString uses the current culture, so 2.5 is stored as "2.5"
                        // under English and as "2,5" under German.
                        item.SingleItem.ItemValue.DoubleValue = Convert.ToString(BitConverter.ToDouble(value, 0));
                        break;

                    case GarroNix.XML.ValueEnum.UInt8:
                        // Only the first byte is used and any extra bytes are ignored. An empty
                        // array throws IndexOutOfRangeException, which gives FAILED.
                        item.SingleItem.ItemValue.UInt8Value = Convert.ToString(value[0]);
                        break;

                    case GarroNix.XML.ValueEnum.Int8:
                        // The cast reads the byte as signed, so 0xFD is stored as "-3".
                        item.SingleItem.ItemValue.Int8Value = Convert.ToString((sbyte)value[0]);
                        break;

                    case GarroNix.XML.ValueEnum.Int16:
                        // An array shorter than the type's width, such as one byte for Int16,
                        // makes BitConverter throw, and the catch gives FAILED.
                        item.SingleItem.ItemValue.Int16Value = Convert.ToString(BitConverter.ToInt16(value, 0));
                        break;

                    case GarroNix.XML.ValueEnum.UInt16:
                        item.SingleItem.ItemValue.UInt16Value = Convert.ToString(BitConverter.ToUInt16(value, 0));
                        break;

                    case GarroNix.XML.ValueEnum.Int32:
                        item.SingleItem.ItemValue.Int32Value = Convert.ToString(BitConverter.ToInt32(value, 0));
                        break;

                    case GarroNix.XML.ValueEnum.UInt32:
                        item.SingleItem.ItemValue.UInt32Value = Convert.ToString(BitConverter.ToUInt32(value, 0));
                        break;

                    case GarroNix.XML.ValueEnum.Int64:
                        item.SingleItem.ItemValue.Int64Value = Convert.ToString(BitConverter.ToInt64(value, 0));
                        break;

                    case GarroNix.XML.ValueEnum.UInt64:
                        item.SingleItem.ItemValue.UInt64Value = Convert.ToString(BitConverter.ToUInt64(value, 0));
                        break;

                    case GarroNix.XML.ValueEnum.Bool:
                        // Any non-zero first byte counts as true.
                        item.SingleItem.ItemValue.BoolValue = value[0] != 0x00;
                        break;

                    case GarroNix.XML.ValueEnum.ByteArray:
                        // Stored as hyphen-separated hex, for example {0x01,0xA2} becomes "01-A2",
                        // the form getSingleItemValue parses back.
                        item.SingleItem.ItemValue.ByteArrayValue = BitConverter.ToString(value, 0);
                        break;

                    case GarroNix.XML.ValueEnum.String:
                        // String items also receive the hyphen-separated hex text of the bytes,
                        // not decoded characters.
                        item.SingleItem.ItemValue.StringValue = BitConverter.ToString(value, 0);
                        break;

                    default:
                        // The unknown type's name is added to the message, and the status becomes
                        // FAILED.
                        Log.Write(Localization.TranslateXml.GetValue("XML_ItemValueTypeDoesNotExist") + item.SingleItem.ItemValue.Type, LogConfig.CAT_CTRL, Log.LogLevel.Error);
                        result = Status.FAILED;
                        break;
                }
            }
            catch
            {
                // Any conversion exception is logged here and reported as FAILED.
                Log.Write(Localization.TranslateXml.GetValue("XML_ValueSettingConversionFailed"), LogConfig.CAT_CTRL, Log.LogLevel.Error);
                result = Status.FAILED;
            }
            return result;
        }

        /// <summary>
        /// Sets an incoming byte array as the value to a single item
        /// </summary>
        /// <param name="item">The itam which value should be set</param>
        /// <param name="value">The new bytearray value</param>
        /// <returns>Status</returns>
        private static Status setComboListValue(this GarroNix.XML.GuiElement item, byte[] value)
        {
            // Selects the combo option whose value, rendered as text, equals the incoming bytes
            // rendered the same way. Success needs at least one match.
            Status result = Status.SUCCESS;
            // Tracks whether any option matched; it decides the final result after the loop.
            bool answer = false;
            try
            {
                // Every option is checked and the loop does not stop at a match, so if several
                // options match, the last one becomes SelectedValue.
                foreach (GarroNix.XML.ComboListAvailableValues comboList_AvailableValues in item.ComboList.AvailableValues)
                {
                    switch (comboList_AvailableValues.Value.Type)
                    {
                        case GarroNix.XML.ValueEnum.Double:
                            // The comparison is exact string equality with double.ToString(), so
                            // an option written as "2.50" does not match the incoming 2.5, which
                            // renders as "2.5".
                            if (comboList_AvailableValues.Value.DoubleValue.Equals(BitConverter.ToDouble(value, 0).ToString()))
                            {
                                item.ComboList.SelectedValue = comboList_AvailableValues.Key;
                                answer = true;
                            }
                            break;

                        case GarroNix.XML.ValueEnum.UInt8:
                            // Example: the incoming {0x05} renders as "5" and matches an option
                            // whose UInt8Value text is "5".
                            if (comboList_AvailableValues.Value.UInt8Value.Equals(value[0].ToString()))
                            {
                                item.ComboList.SelectedValue = comboList_AvailableValues.Key;
                                answer = true;
                            }
                            break;

                        case GarroNix.XML.ValueEnum.Int8:
                            // The first byte is read as signed, so {0xFF} is compared as "-1".
                            if (comboList_AvailableValues.Value.Int8Value.Equals(((sbyte)value[0]).ToString()))
                            {
                                item.ComboList.SelectedValue = comboList_AvailableValues.Key;
                                answer = true;
                            }
                            break;

                        case GarroNix.XML.ValueEnum.Int16:
                            if (comboList_AvailableValues.Value.Int16Value.Equals(BitConverter.ToInt16(value, 0).ToString()))
                            {
                                item.ComboList.SelectedValue = comboList_AvailableValues.Key;
                                answer = true;
                            }
                            break;

                        case GarroNix.XML.ValueEnum.UInt16:
                            if (comboList_AvailableValues.Value.UInt16Value.Equals(BitConverter.ToUInt16(value, 0).ToString()))
                            {
                                item.ComboList.SelectedValue = comboList_AvailableValues.Key;
                                answer = true;
                            }
                            break;

                        case GarroNix.XML.ValueEnum.Int32:
                            if (comboList_AvailableValues.Value.Int32Value.Equals(BitConverter.ToInt32(value, 0).ToString()))
                            {
                                item.ComboList.SelectedValue = comboList_AvailableValues.Key;
                                answer = true;
                            }
                            break;

                        case GarroNix.XML.ValueEnum.UInt32:
                            if (comboList_AvailableValues.Value.UInt32Value.Equals(BitConverter.ToUInt32(value, 0).ToString()))
                            {
                                item.ComboList.SelectedValue = comboList_AvailableValues.Key;
                                answer = true;
                            }
                            break;

                        case GarroNix.XML.ValueEnum.Int64:
                            if (comboList_AvailableValues.Value.Int64Value.Equals(BitConverter.ToInt64(value, 0).ToString()))
                            {
                                item.ComboList.SelectedValue = comboList_AvailableValues.Key;
                                answer = true;
                            }
                            break;

                        case GarroNix.XML.ValueEnum.UInt64:
                            if (comboList_AvailableValues.Value.UInt64Value.Equals(BitConverter.ToUInt64(value, 0).ToString()))
                            {
                                item.ComboList.SelectedValue = comboList_AvailableValues.Key;
                                answer = true;
                            }
                            break;

                        case GarroNix.XML.ValueEnum.Bool:
                            // BitConverter.ToBoolean treats any non-zero first byte as true, which
                            // is then compared with each option's BoolValue.
                            if (comboList_AvailableValues.Value.BoolValue.Equals(BitConverter.ToBoolean(value, 0)))
                            {
                                item.ComboList.SelectedValue = comboList_AvailableValues.Key;
                                answer = true;
                            }
                            break;

                        case GarroNix.XML.ValueEnum.String:
                            // String and ByteArray options are both compared with the
                            // hyphen-separated hex text of the bytes, for example "01-A2".
                            if (comboList_AvailableValues.Value.StringValue.Equals(BitConverter.ToString(value, 0)))
                            {
                                item.ComboList.SelectedValue = comboList_AvailableValues.Key;
                                answer = true;
                            }
                            break;

                        case GarroNix.XML.ValueEnum.ByteArray:
                            if (comboList_AvailableValues.Value.ByteArrayValue.Equals(BitConverter.ToString(value, 0)))
                            {
                                item.ComboList.SelectedValue = comboList_AvailableValues.Key;
                                answer = true;
                            }
                            break;

                        default:
                            Log.Write(Localization.TranslateXml.GetValue("XML_ItemValueTypeDoesNotExist") + comboList_AvailableValues.Value.Type, LogConfig.CAT_CTRL, Log.LogLevel.Error);
                            // An unsupported option type marks the call as failed, but the loop
                            // goes on to check the remaining options.
                            result = Status.FAILED;
                            break;
                    }                   
                }
            }
            catch
            {
                // Exceptions such as a byte array too short for the option type are logged and
                // give FAILED; answer keeps whatever it had before the exception.
                Log.Write(Localization.TranslateXml.GetValue("XML_ValueSettingConversionFailed"), LogConfig.CAT_CTRL, Log.LogLevel.Error);
                result = Status.FAILED;
            }
            // With no match, the call fails and logs the incoming bytes as hex together with the
            // combo id, for example "05. ID: 12" after the translated message.
            if (!answer)
            {
                result = Status.FAILED;
                Log.Write(Localization.TranslateXml.GetValue("XML_ComboValueInvalid") + BitConverter.ToString(value) + ". ID: " + item.ComboList.ComboId, LogConfig.CAT_CTRL, Log.LogLevel.Error);
            }
            return result;
        }

        /// <summary>
        /// Sets an incoming byte array as the value to a single item
        /// </summary>
        /// <param name="item">The itam which value should be set</param>
        /// <param name="value">The new bytearray value</param>
        /// <returns>Status</returns>
        private static Status setPicturePathValue(this GarroNix.XML.GuiElement item, byte[] value)
        {
            // The incoming bytes are not used; the call only clears the picture item's stored
            // text.
            Status result = Status.SUCCESS;
            try
            {
                // A null PicturePath or ItemValue throws here and is reported as FAILED by the
                // catch.
                item.PicturePath.ItemValue.StringValue = String.Empty;
            }
            catch
            {
                Log.Write(Localization.TranslateXml.GetValue("XML_ValueSettingConversionFailed"), LogConfig.CAT_CTRL, Log.LogLevel.Error);
                result = Status.FAILED;
            }
            return result;
        }

        /// <summary>
        /// Check if the value belonging to the target UID has changed
        /// </summary>
        /// <param name="gauge">Gauge item</param>
        /// <param name="Uid">The target item UID</param>
        /// <param name="Value">The UID value</param>
        /// <param name="answer">True if the value has changed</param>
        /// <returns>Error code</returns>
        public static Status HasItemValueBeenChanged(this GarroNix.XML.Gauge gauge, int Uid, string Value, ref bool answer)
        {
            // Compares the caller's text with the item's current value as text. answer is set only
            // on the successful comparison path.
            Status error = Status.SUCCESS;
            string currentValue = null;
            // When the id is not found, the method returns FAILED and leaves answer untouched.
            GarroNix.XML.GuiElement guiElement = gauge.GetGuiElementFromId(Uid);
            if (guiElement == null)
            {
                /* error already shews in the getGuiElementFromId function */
                return Status.FAILED;
            }
            try
            {
                if (guiElement.SingleItem != null)
                {
                    // The type comes from GetValueType, which returns String when an element has
                    // more than one part set, so that element is compared by its StringValue.
                    switch (guiElement.GetValueType())
                    {
                        case GarroNix.XML.ValueEnum.Bool:
                            currentValue = guiElement.SingleItem.ItemValue.BoolValue.ToString();
                            break;

                        case GarroNix.XML.ValueEnum.Int8:
                            currentValue = guiElement.SingleItem.ItemValue.Int8Value.ToString();
                            break;

                        case GarroNix.XML.ValueEnum.UInt8:
                            currentValue = guiElement.SingleItem.ItemValue.UInt8Value.ToString();
                            break;

                        case GarroNix.XML.ValueEnum.Int16:
                            currentValue = guiElement.SingleItem.ItemValue.Int16Value.ToString();
                            break;

                        case GarroNix.XML.ValueEnum.UInt16:
                            currentValue = guiElement.SingleItem.ItemValue.UInt16Value.ToString();
                            break;

                        case GarroNix.XML.ValueEnum.Int32:
                            currentValue = guiElement.SingleItem.ItemValue.Int32Value.ToString();
                            break;

                        case GarroNix.XML.ValueEnum.UInt32:
                            currentValue = guiElement.SingleItem.ItemValue.UInt32Value.ToString();
                            break;

                        case GarroNix.XML.ValueEnum.Int64:
                            currentValue = guiElement.SingleItem.ItemValue.Int64Value.ToString();
                            break;

                        case GarroNix.XML.ValueEnum.UInt64:
                            currentValue = guiElement.SingleItem.ItemValue.UInt64Value.ToString();
                            break;

                        case GarroNix.XML.ValueEnum.Double:
                            currentValue = guiElement.SingleItem.ItemValue.DoubleValue.ToString();
                            break;

                        case GarroNix.XML.ValueEnum.String:
                            currentValue = guiElement.SingleItem.ItemValue.StringValue;
                            break;

                        default:
                            // ByteArray and other unlisted types end here: the status becomes
                            // FAILED, a placeholder string stands in as the current value, and the
                            // comparison below still runs.
                            currentValue = "_#*x";
                            error = Status.FAILED;
                            break;
                    }
                    // When an operation text is set, the stored value is converted to a double and
                    // passed with it to Tools.Calculator.Calculate. The calculated result, as
                    // text, is what gets compared.
                    string op = guiElement.SingleItem.ItemValue.OperationGaugeGUI;
                    if (op != null && op != String.Empty)
                    {
                        currentValue = Tools.Calculator.Calculate(op, Convert.ToDouble(currentValue)).ToString();
                    }
                }
                else if (guiElement.ComboList != null)
                {
                    // For a combo, the selected key is compared, not the option's value.
                    currentValue = guiElement.ComboList.SelectedValue;
                }
                else
                {
                    // A picture item is compared by its stored string, which setPicturePathValue
                    // clears to empty.
                    currentValue = guiElement.PicturePath.ItemValue.StringValue;
                }

                // This is ordinal text equality, so "5" and "5.0" count as different and answer
                // becomes true. A null Value throws here and goes to the catch.
                answer = !Value.Equals(currentValue);
            }
            catch
            {
                // Any failure while reading or converting is logged and returns FAILED.
                Log.Write(Localization.TranslateXml.GetValue("XML_ChangedValueCheckFailed"), LogConfig.CAT_CTRL, Log.LogLevel.Error);
                error = Status.FAILED;
            }
            return error;
        }

        /// <summary>
        /// Check if the item connected to the UID has a SuperValue node
        /// </summary>
        /// <param name="gauge">Gauge item</param>
        /// <param name="Uid">The target item UID</param>
        /// <param name="answer">True if the item has a SuperValue node</param>
        /// <returns>Error code</returns>
        public static Status HasItemSuperValue(this GarroNix.XML.Gauge gauge, int Uid, ref bool answer)
        {
            Status error = Status.SUCCESS;
            // Reset first, so the unknown-id exit and the picture-path branch both report false.
            answer = false;
            GarroNix.XML.GuiElement guiElement = gauge.GetGuiElementFromId(Uid);
            // The lookup has already logged the missing id, so the method only returns FAILED
            // here.
            if (guiElement == null)
            {
                /* error already shews in the getGuiElementFromId function */
                return Status.FAILED;
            }
            try
            {
                // A super value is detected by whether ItemSuperValue or ComboSuperValue is
                // non-null, the same nodes ExtractGaugeInfo reads offsets from.
                if (guiElement.SingleItem != null)
                {
                    if (guiElement.SingleItem.ItemSuperValue != null)
                    {
                        answer = true;
                    }
                }
                else if (guiElement.ComboList != null)
                {
                    if (guiElement.ComboList.ComboSuperValue != null)
                    {
                        answer = true;
                    }
                }
                else
                {
                    answer = false;
                }
            }
            catch (Exception e)
            {
                // Unlike the other methods, the full exception text is logged here instead of a
                // translated message.
                Log.Write(e.ToString(), LogConfig.CAT_CTRL, Log.LogLevel.Error);
                error = Status.FAILED;
            }
            return error;
        }

        /// <summary>
        /// Check if the double updown is in the valid value range
        /// </summary>
        /// <param name="gauge">Gauge item</param>
        /// <param name="Uid">The target item UID</param>
        /// <param name="value">The new updown ui value</param>
        /// <param name="answer">True if the value is within the range</param>
        /// <returns>Error code</returns>
        public static Status IsDoubleUpDownValueValid(this GarroNix.XML.Gauge gauge, int Uid, string value, ref bool answer)
        {
            // Checks that the text parses as the element's value type and lies within the
            // SingleItem's MinValue..MaxValue, with both ends included.
            Status result = Status.SUCCESS;
            GarroNix.XML.GuiElement guiElement;
            GarroNix.XML.ValueEnum valueType;
            bool isValueOfType = false;
            bool convertable = false;
            guiElement = gauge.GetGuiElementFromId(Uid);
            // These outputs only receive the TryParse results; the checks below use the parse
            // success flags and numericValue.
            bool outputbool = false;
            byte outputByte = 0;
            sbyte outputSByte = 0;
            short outputshort = 0;
            ushort outputushort = 0;
            int outputInt = 0;
            uint outputuInt = 0;
            long outputlong = 0;
            ulong outputulong = 0;
            double outputDouble = 0;
            double numericValue;
            // The text must first parse as a double under the current culture; "abc" fails here,
            // so isValueOfType stays false and a warning is logged.
            convertable = double.TryParse(value, out numericValue);
            // An unknown id or non-numeric text skips the type check, and the result is FAILED
            // with a warning.
            if ((guiElement != null) && convertable)
            {
                valueType = guiElement.GetValueType();
                switch (valueType)
                {
                    case GarroNix.XML.ValueEnum.Bool:
                        isValueOfType = bool.TryParse(value, out outputbool);
                        break;

                    case GarroNix.XML.ValueEnum.Int8:
                        // Integer types use their own TryParse, so "2.5" fails for Int8..UInt64
                        // and "300" fails for UInt8 because it is out of range.
                        isValueOfType = sbyte.TryParse(value, out outputSByte);
                        break;

                    case GarroNix.XML.ValueEnum.UInt8:
                        isValueOfType = byte.TryParse(value, out outputByte);
                        break;

                    case GarroNix.XML.ValueEnum.Int16:
                        isValueOfType = short.TryParse(value, out outputshort);
                        break;

                    case GarroNix.XML.ValueEnum.UInt16:
                        isValueOfType = ushort.TryParse(value, out outputushort);
                        break;

                    case GarroNix.XML.ValueEnum.Int32:
                        isValueOfType = int.TryParse(value, out outputInt);
                        break;

                    case GarroNix.XML.ValueEnum.UInt32:
                        isValueOfType = uint.TryParse(value, out outputuInt);
                        break;

                    case GarroNix.XML.ValueEnum.Int64:
                        isValueOfType = long.TryParse(value, out outputlong);
                        break;

                    case GarroNix.XML.ValueEnum.UInt64:
                        isValueOfType = ulong.TryParse(value, out outputulong);
                        break;

                    case GarroNix.XML.ValueEnum.Double:
                        isValueOfType = double.TryParse(value, out outputDouble);
                        break;

                    case GarroNix.XML.ValueEnum.String:
                        // Any numeric text counts as valid for String, so only the range check
                        // below can reject it.
                        isValueOfType = true;
                        break;

                    case GarroNix.XML.ValueEnum.Not_Used:
                        isValueOfType = false;
                        break;

                    default:
                        isValueOfType = false;
                        break;
                }
                // Any comma rejects the value, whatever the culture would do with it: "1,5" is
                // refused even where it would parse as 1.5 or as 15.
                if (value.Contains(","))
                {
                    isValueOfType = false;
                }
            }
            if (isValueOfType)
            {
                // Example: with MinValue 0 and MaxValue 100, "100" passes and "100.5" fails. An
                // out-of-range value gives FAILED without the warning log.
                if ((numericValue <= guiElement.SingleItem.ItemValue.MaxValue) && (numericValue >= guiElement.SingleItem.ItemValue.MinValue))
                {
                    result = Status.SUCCESS;
                }
                else
                {
                    result = Status.FAILED;
                }
            }
            else
            {
                result = Status.FAILED;
                // The warning names both the rejected text and the textbox id.
                Log.Write(Localization.TranslateXml.GetValue("XML_GuiTextBoxValueInvalid") + value + ". Textbox ID: " + Uid, LogConfig.CAT_CTRL, Log.LogLevel.Warning);
            }
            return result;
        }

        /// <summary>
        /// Returns value length from value type or array length
        /// </summary>
        /// <param name="val">The value</param>
        /// <returns>The length</returns>
        public static uint GetDataLengthFromVal(this GarroNix.XML.Value val)
        {
            // Gives the byte width of a value, matching the array sizes getSingleItemValue
            // produces for each type.
            uint result = 0;

            switch (val.Type)
            {
                case GarroNix.XML.ValueEnum.Bool:
                    // Bool, like the 8-bit types, is stored as a single byte.
                    result = 1;
                    break;
                case GarroNix.XML.ValueEnum.Int8:
                case GarroNix.XML.ValueEnum.UInt8:
                    result = 1;
                    break;
                case GarroNix.XML.ValueEnum.Int16:
                case GarroNix.XML.ValueEnum.UInt16:
                    result = 2;
                    break;
                case GarroNix.XML.ValueEnum.Int32:
                case GarroNix.XML.ValueEnum.UInt32:
                    result = 4;
                    break;
                case GarroNix.XML.ValueEnum.Int64:
                case GarroNix.XML.ValueEnum.UInt64:
                case GarroNix.XML.ValueEnum.Double:
                    // Double shares the 8-byte width of the 64-bit integers, the size
                    // BitConverter.GetBytes returns for a double.
                    result = 8;
                    break;
                case GarroNix.XML.ValueEnum.String:
                    // String has no fixed width here and reports 0.
                    result = 0;
                    break;
                case GarroNix.XML.ValueEnum.ByteArray:
                    // A byte array's width comes from its declared ArrayLength, not from the
                    // number of hex pairs in its text.
                    result = val.ArrayLength;
                    break;
                default:
                    // Unknown types also report 0, so a zero length does not tell String apart
                    // from an unsupported type.
                    result = 0;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Serializer used to copy gauges
        /// </summary>
        private static readonly XmlSerializer gaugeSerializer = new XmlSerializer(typeof(GarroNix.XML.Gauge));

        /// <summary>
        /// Returns a deep copy of a gauge, so that changing one does not change the other
        /// </summary>
        /// <param name="gauge">The gauge to copy</param>
        /// <returns>The copy</returns>
        public static GarroNix.XML.Gauge Copy(this GarroNix.XML.Gauge gauge)
        {
            // Deep-copies the gauge by XML round trip through the shared static serializer. Only
            // the state that XmlSerializer writes, such as public read/write members, carries over
            // to the copy.
            using (MemoryStream stream = new MemoryStream())
            {
                gaugeSerializer.Serialize(stream, gauge);
                // The stream must be rewound, because Deserialize reads from the current position,
                // which is at the end after Serialize has written to it.
                stream.Position = 0;
                return (GarroNix.XML.Gauge)gaugeSerializer.Deserialize(stream);
            }
        }

        /// <summary>
        /// Returns a copy of an id list
        /// </summary>
        /// <param name="idList">The list to copy</param>
        /// <returns>The copy</returns>
        public static List<int> Copy(this List<int> idList)
        {
            // The ints are copied as values, so adding, removing or changing an entry in either
            // list leaves the other unchanged. A null idList throws ArgumentNullException.
            return new List<int>(idList);
        }
    }
}
