namespace GarroNix.Resources {
    using System;
    
    
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen Sie dann ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GarroNix.Resources.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
        ///   Ressourcenzuordnungen, die diese stark typisierte Ressourcenklasse verwenden.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Check of changed value failed ähnelt.
        /// </summary>
        public static string XML_ChangedValueCheckFailed {
            get {
                return ResourceManager.GetString("XML_ChangedValueCheckFailed", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Value is not allowed ähnelt.
        /// </summary>
        public static string XML_ComboValueInvalid {
            get {
                return ResourceManager.GetString("XML_ComboValueInvalid", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Getting element name failed ähnelt.
        /// </summary>
        public static string XML_GetElementNameFailed {
            get {
                return ResourceManager.GetString("XML_GetElementNameFailed", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Getting item value failed ähnelt.
        /// </summary>
        public static string XML_GetItemValueFailed {
            get {
                return ResourceManager.GetString("XML_GetItemValueFailed", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Get sensor variant failed ähnelt.
        /// </summary>
        public static string XML_GetSensorVariantFailed {
            get {
                return ResourceManager.GetString("XML_GetSensorVariantFailed", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die given Id does not exist ähnelt.
        /// </summary>
        public static string XML_GivenIdDoesNotExist {
            get {
                return ResourceManager.GetString("XML_GivenIdDoesNotExist", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die given Index does not exist ähnelt.
        /// </summary>
        public static string XML_GivenIndexDoesNotExist {
            get {
                return ResourceManager.GetString("XML_GivenIndexDoesNotExist", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die given SensorVariant doesn&apos;t exist ähnelt.
        /// </summary>
        public static string XML_GivenSensorVariantDoesNotExist {
            get {
                return ResourceManager.GetString("XML_GivenSensorVariantDoesNotExist", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Error with a GUI element having no Id ähnelt.
        /// </summary>
        public static string XML_GuiElementHasNoId {
            get {
                return ResourceManager.GetString("XML_GuiElementHasNoId", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Value not allowed ähnelt.
        /// </summary>
        public static string XML_GuiTextBoxValueInvalid {
            get {
                return ResourceManager.GetString("XML_GuiTextBoxValueInvalid", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die given Id does not identify this element ähnelt.
        /// </summary>
        public static string XML_IdsDoNotCorrespond {
            get {
                return ResourceManager.GetString("XML_IdsDoNotCorrespond", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Given value does not have corresponding ItemValue type ähnelt.
        /// </summary>
        public static string XML_ItemValueTypeDoesNotExist {
            get {
                return ResourceManager.GetString("XML_ItemValueTypeDoesNotExist", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Element doesn&apos;t contain this name ähnelt.
        /// </summary>
        public static string XML_NameNotFound {
            get {
                return ResourceManager.GetString("XML_NameNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No Id was specified ähnelt.
        /// </summary>
        public static string XML_SensorHasNoIds {
            get {
                return ResourceManager.GetString("XML_SensorHasNoIds", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sensor has no index ähnelt.
        /// </summary>
        public static string XML_SensorHasNoIndex {
            get {
                return ResourceManager.GetString("XML_SensorHasNoIndex", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Setting sensor info failed ähnelt.
        /// </summary>
        public static string XML_SetSensorInfoFailed {
            get {
                return ResourceManager.GetString("XML_SetSensorInfoFailed", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Conversion while setting value failed ähnelt.
        /// </summary>
        public static string XML_ValueSettingConversionFailed {
            get {
                return ResourceManager.GetString("XML_ValueSettingConversionFailed", resourceCulture);
            }
        }
    }
}
