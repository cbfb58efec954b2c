/*
 * Looks up a GUI element by numeric id across the four subgroup-box arrays of an options tree
 * bound from XML. The search walks General, then Gauge, then Source, then Log, and goes through
 * each subgroup box and its elements in array order. It returns the first element whose id
 * matches, or null when none does.
 */
namespace GarroNix
{
    namespace Helper
    {
        public static class OptionsExtensions
        {
            /// <summary>
            /// The options argument must be non-null, because its properties are read directly.
            /// Duplicate ids are not detected: an id present in both General and Log yields the
            /// General element.
            /// </summary>
            public static XML.GuiElement getGuiElement(this XML.Options options, int Id)
            {
                // A null section array is skipped. Every Subgroupbox reached must still have a
                // non-null GuiElement array, since foreach over a null array throws
                // NullReferenceException.
                if(options.General != null)
                {
                    foreach (XML.Subgroupbox subGroupBox in options.General)
                    {
                        foreach (XML.GuiElement guiElement in subGroupBox.GuiElement)
                        {
                            // The else-if chain tests only the first non-null payload, in the
                            // order SingleItem, ComboList, PicturePath. For example, an element
                            // with SingleItem.ItemId 3 and ComboList.ComboId 5 is not found for Id
                            // 5, because the ComboList branch is never reached.
                            if (guiElement.SingleItem != null)
                            {
                                if (guiElement.SingleItem.ItemId == Id)
                                {
                                    return guiElement;
                                }
                            }
                            else if(guiElement.ComboList != null)
                            {
                                // Combo lists are matched on ComboId rather than ItemId; otherwise
                                // the test is the same.
                                if (guiElement.ComboList.ComboId == Id)
                                {
                                    return guiElement;
                                }
                            }
                            else if (guiElement.PicturePath != null)
                            {
                                // PicturePath is compared on its own ItemId, so a picture element
                                // and a single item with equal ids are told apart only by which
                                // comes first in the search.
                                if (guiElement.PicturePath.ItemId == Id)
                                {
                                    return guiElement;
                                }
                            }
                        }
                    }
                }
                // This block repeats the General scan for Gauge. All four blocks must be changed
                // together when the matching rules change, or sections will match differently.
                if (options.Gauge != null)
                {
                    foreach (XML.Subgroupbox subGroupBox in options.Gauge)
                    {
                        foreach (XML.GuiElement guiElement in subGroupBox.GuiElement)
                        {
                            if (guiElement.SingleItem != null)
                            {
                                if (guiElement.SingleItem.ItemId == Id)
                                {
                                    return guiElement;
                                }
                            }
                            else if (guiElement.ComboList != null)
                            {
                                if (guiElement.ComboList.ComboId == Id)
                                {
                                    return guiElement;
                                }
                            }
                            else if (guiElement.PicturePath != null)
                            {
                                if (guiElement.PicturePath.ItemId == Id)
                                {
                                    return guiElement;
                                }
                            }
                        }
                    }
                }
                if (options.Source != null)
                {
                    foreach (XML.Subgroupbox subGroupBox in options.Source)
                    {
                        foreach (XML.GuiElement guiElement in subGroupBox.GuiElement)
                        {
                            if (guiElement.SingleItem != null)
                            {
                                if (guiElement.SingleItem.ItemId == Id)
                                {
                                    return guiElement;
                                }
                            }
                            else if (guiElement.ComboList != null)
                            {
                                if (guiElement.ComboList.ComboId == Id)
                                {
                                    return guiElement;
                                }
                            }
                            else if (guiElement.PicturePath != null)
                            {
                                if (guiElement.PicturePath.ItemId == Id)
                                {
                                    return guiElement;
                                }
                            }
                        }
                    }
                }
                // Log is searched last, so its elements lose any id tie with the other three
                // sections.
                if (options.Log != null)
                {
                    foreach (XML.Subgroupbox subGroupBox in options.Log)
                    {
                        foreach (XML.GuiElement guiElement in subGroupBox.GuiElement)
                        {
                            if (guiElement.SingleItem != null)
                            {
                                if (guiElement.SingleItem.ItemId == Id)
                                {
                                    return guiElement;
                                }
                            }
                            else if (guiElement.ComboList != null)
                            {
                                if (guiElement.ComboList.ComboId == Id)
                                {
                                    return guiElement;
                                }
                            }
                            else if (guiElement.PicturePath != null)
                            {
                                if (guiElement.PicturePath.ItemId == Id)
                                {
                                    return guiElement;
                                }
                            }
                        }
                    }
                }

                // This is reached only when no element in any section carries Id, which includes
                // the case where all four sections are null.
                return null;
            }
        }
    }
}
