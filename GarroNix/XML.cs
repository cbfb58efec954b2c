using System;
using System.Xml.Serialization;

namespace GarroNix
{
    namespace XML
    {

        // HINWEIS: Für generierten Code ist möglicherweise mindestens .NET Framework 4.5 oder .NET Core/Standard 2.0 erforderlich.
        /// <remarks/>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.81.0")]
        [System.SerializableAttribute()]
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.ComponentModel.DesignerCategoryAttribute("code")]
        [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "XSD_Source")]
        [System.Xml.Serialization.XmlRootAttribute(Namespace = "XSD_Source", IsNullable = false)]
        public partial class Subgroupbox
        {
            private MultiLangString subGroupNameField;

            private GuiElement[] guiElementField;

            /// <remarks/>
            public MultiLangString SubGroupName
            {
                get
                {
                    return this.subGroupNameField;
                }
                set
                {
                    this.subGroupNameField = value;
                }
            }

            /// <remarks/>
            [System.Xml.Serialization.XmlElementAttribute("GuiElement")]
            public GuiElement[] GuiElement
            {
                get
                {
                    return this.guiElementField;
                }
                set
                {
                    this.guiElementField = value;
                }
            }
        }

        /// <remarks/>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.81.0")]
        [System.SerializableAttribute()]
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.ComponentModel.DesignerCategoryAttribute("code")]
        [System.Xml.Serialization.XmlTypeAttribute(Namespace = "XSD_Source")]
        public partial class MultiLangString
        {
            /// <remarks/>
            private string deField;

            private string enField;

            private string frField;

            private string huField;

            /// <remarks/>
            public string DE
            {
                get
                {
                    return this.deField;
                }
                set
                {
                    this.deField = value;
                }
            }

            /// <remarks/>
            public string EN
            {
                get
                {
                    return this.enField;
                }
                set
                {
                    this.enField = value;
                }
            }

            /// <remarks/>
            public string FR
            {
                get
                {
                    return this.frField;
                }
                set
                {
                    this.frField = value;
                }
            }

            /// <remarks/>
            public string HU
            {
                get
                {
                    return this.huField;
                }
                set
                {
                    this.huField = value;
                }
            }
        }

        /// <remarks/>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.81.0")]
        [System.SerializableAttribute()]
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.ComponentModel.DesignerCategoryAttribute("code")]
        [System.Xml.Serialization.XmlTypeAttribute(Namespace = "XSD_Source")]
        public partial class Dependency
        {
            /// <remarks/>
            private int dependIdField;

            private string dependValueField;

            /// <remarks/>
            public int DependId
            {
                get
                {
                    return this.dependIdField;
                }
                set
                {
                    this.dependIdField = value;
                }
            }

            /// <remarks/>
            public string DependValue
            {
                get
                {
                    return this.dependValueField;
                }
                set
                {
                    this.dependValueField = value;
                }
            }
        }

        /// <remarks/>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.81.0")]
        [System.SerializableAttribute()]
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.ComponentModel.DesignerCategoryAttribute("code")]
        [System.Xml.Serialization.XmlTypeAttribute(Namespace = "XSD_Source")]
        public partial class SuperValue
        {
            /// <remarks/>
            private Value valueField;

            private uint byteOffsetField;

            private uint bitOffsetField;

            /// <remarks/>
            public Value Value
            {
                get
                {
                    return this.valueField;
                }
                set
                {
                    this.valueField = value;
                }
            }

            /// <remarks/>
            public uint ByteOffset
            {
                get
                {
                    return this.byteOffsetField;
                }
                set
                {
                    this.byteOffsetField = value;
                }
            }

            /// <remarks/>
            public uint BitOffset
            {
                get
                {
                    return this.bitOffsetField;
                }
                set
                {
                    this.bitOffsetField = value;
                }
            }
        }

        /// <remarks/>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.81.0")]
        [System.SerializableAttribute()]
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.ComponentModel.DesignerCategoryAttribute("code")]
        [System.Xml.Serialization.XmlTypeAttribute(Namespace = "XSD_Source")]
        public partial class Value
        {
            /// <remarks/>
            private bool boolValueField;

            private string int8ValueField;

            private string uInt8ValueField;

            private string int16ValueField;

            private string uInt16ValueField;

            private string int32ValueField;

            private string uInt32ValueField;

            private string int64ValueField;

            private string uInt64ValueField;

            private string doubleValueField;

            private string stringValueField;

            private string byteArrayValueField;

            private uint arrayLengthField;

            private double maxValueField;

            private double minValueField;

            private double stepField;

            private ValueEnum typeField;

            private bool littleEndianField;

            private string operationGaugeGUIField;

            private string operationGUIGaugeField;

            /// <remarks/>
            public bool BoolValue
            {
                get
                {
                    return this.boolValueField;
                }
                set
                {
                    this.boolValueField = value;
                }
            }

            /// <remarks/>
            public string Int8Value
            {
                get
                {
                    return this.int8ValueField;
                }
                set
                {
                    this.int8ValueField = value;
                }
            }

            /// <remarks/>
            public string UInt8Value
            {
                get
                {
                    return this.uInt8ValueField;
                }
                set
                {
                    this.uInt8ValueField = value;
                }
            }

            /// <remarks/>
            public string Int16Value
            {
                get
                {
                    return this.int16ValueField;
                }
                set
                {
                    this.int16ValueField = value;
                }
            }

            /// <remarks/>
            public string UInt16Value
            {
                get
                {
                    return this.uInt16ValueField;
                }
                set
                {
                    this.uInt16ValueField = value;
                }
            }

            /// <remarks/>
            public string Int32Value
            {
                get
                {
                    return this.int32ValueField;
                }
                set
                {
                    this.int32ValueField = value;
                }
            }

            /// <remarks/>
            public string UInt32Value
            {
                get
                {
                    return this.uInt32ValueField;
                }
                set
                {
                    this.uInt32ValueField = value;
                }
            }

            /// <remarks/>
            public string Int64Value
            {
                get
                {
                    return this.int64ValueField;
                }
                set
                {
                    this.int64ValueField = value;
                }
            }

            /// <remarks/>
            public string UInt64Value
            {
                get
                {
                    return this.uInt64ValueField;
                }
                set
                {
                    this.uInt64ValueField = value;
                }
            }

            /// <remarks/>
            public string DoubleValue
            {
                get
                {
                    return this.doubleValueField;
                }
                set
                {
                    this.doubleValueField = value;
                }
            }

            /// <remarks/>
            public string StringValue
            {
                get
                {
                    return this.stringValueField;
                }
                set
                {
                    this.stringValueField = value;
                }
            }

            /// <remarks/>
            public string ByteArrayValue
            {
                get
                {
                    return this.byteArrayValueField;
                }
                set
                {
                    this.byteArrayValueField = value;
                }
            }

            /// <remarks/>
            public uint ArrayLength
            {
                get
                {
                    return this.arrayLengthField;
                }
                set
                {
                    this.arrayLengthField = value;
                }
            }

            /// <remarks/>
            public double MaxValue
            {
                get
                {
                    return this.maxValueField;
                }
                set
                {
                    this.maxValueField = value;
                }
            }

            /// <remarks/>
            public double MinValue
            {
                get
                {
                    return this.minValueField;
                }
                set
                {
                    this.minValueField = value;
                }
            }

            /// <remarks/>
            public double Step
            {
                get
                {
                    return this.stepField;
                }
                set
                {
                    this.stepField = value;
                }
            }

            /// <remarks/>
            public ValueEnum Type
            {
                get
                {
                    return this.typeField;
                }
                set
                {
                    this.typeField = value;
                }
            }

            /// <remarks/>
            public bool LittleEndian
            {
                get
                {
                    return this.littleEndianField;
                }
                set
                {
                    this.littleEndianField = value;
                }
            }

            /// <remarks/>
            public string OperationGaugeGUI
            {
                get
                {
                    return this.operationGaugeGUIField;
                }
                set
                {
                    this.operationGaugeGUIField = value;
                }
            }

            /// <remarks/>
            public string OperationGUIGauge
            {
                get
                {
                    return this.operationGUIGaugeField;
                }
                set
                {
                    this.operationGUIGaugeField = value;
                }
            }
        }


        /// <remarks/>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.81.0")]
        [System.SerializableAttribute()]
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.ComponentModel.DesignerCategoryAttribute("code")]
        [System.Xml.Serialization.XmlTypeAttribute(Namespace = "XSD_Source")]
        public partial class Name
        {
            /// <remarks/>
            private string deField;

            private string enField;

            private string frField;

            private string huField;

            /// <remarks/>
            public string DE
            {
                get
                {
                    return this.deField;
                }
                set
                {
                    this.deField = value;
                }
            }

            /// <remarks/>
            public string EN
            {
                get
                {
                    return this.enField;
                }
                set
                {
                    this.enField = value;
                }
            }

            /// <remarks/>
            public string FR
            {
                get
                {
                    return this.frField;
                }
                set
                {
                    this.frField = value;
                }
            }

            /// <remarks/>
            public string HU
            {
                get
                {
                    return this.huField;
                }
                set
                {
                    this.huField = value;
                }
            }
        }

        /// <remarks/>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.81.0")]
        [System.SerializableAttribute()]
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.ComponentModel.DesignerCategoryAttribute("code")]
        [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "XSD_Source")]
        [System.Xml.Serialization.XmlRootAttribute(Namespace = "XSD_Source", IsNullable = false)]
        public partial class GuiElement
        {
            private string dummyField;

            private SingleItem singleItemField;

            private ComboList comboListField;

            private PicturePath picturePathField;

            private bool dongleNeededField;

            /// <remarks/>
            public string dummy
            {
                get
                {
                    return this.dummyField;
                }
                set
                {
                    this.dummyField = value;
                }
            }

            /// <remarks/>
            public SingleItem SingleItem
            {
                get
                {
                    return this.singleItemField;
                }
                set
                {
                    this.singleItemField = value;
                }
            }

            /// <remarks/>
            public ComboList ComboList
            {
                get
                {
                    return this.comboListField;
                }
                set
                {
                    this.comboListField = value;
                }
            }

            /// <remarks/>
            public PicturePath PicturePath
            {
                get
                {
                    return this.picturePathField;
                }
                set
                {
                    this.picturePathField = value;
                }
            }

            /// <remarks/>
            public bool DongleNeeded
            {
                get
                {
                    return this.dongleNeededField;
                }
                set
                {
                    this.dongleNeededField = value;
                }
            }
        }

        /// <remarks/>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.81.0")]
        [System.SerializableAttribute()]
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.ComponentModel.DesignerCategoryAttribute("code")]
        [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "XSD_Source")]
        [System.Xml.Serialization.XmlRootAttribute(Namespace = "XSD_Source", IsNullable = false)]
        public partial class SingleItem
        {
            /// <remarks/>
            private int itemIdField;

            private Name itemNameField;

            private Value itemValueField;

            private SuperValue itemSuperValueField;

            private UnitEnum itemUnitField;

            private ushort itemIndexField;

            private Value itemAddressField;

            private bool itemActiveField;

            private Dependency itemDependencyField;

            /// <remarks/>
            public int ItemId
            {
                get
                {
                    return this.itemIdField;
                }
                set
                {
                    this.itemIdField = value;
                }
            }

            /// <remarks/>
            public Name ItemName
            {
                get
                {
                    return this.itemNameField;
                }
                set
                {
                    this.itemNameField = value;
                }
            }

            /// <remarks/>
            public Value ItemValue
            {
                get
                {
                    return this.itemValueField;
                }
                set
                {
                    this.itemValueField = value;
                }
            }

            /// <remarks/>
            public SuperValue ItemSuperValue
            {
                get
                {
                    return this.itemSuperValueField;
                }
                set
                {
                    this.itemSuperValueField = value;
                }
            }

            /// <remarks/>
            public UnitEnum ItemUnit
            {
                get
                {
                    return this.itemUnitField;
                }
                set
                {
                    this.itemUnitField = value;
                }
            }

            /// <remarks/>
            public ushort ItemIndex
            {
                get
                {
                    return this.itemIndexField;
                }
                set
                {
                    this.itemIndexField = value;
                }
            }

            /// <remarks/>
            public Value ItemAddress
            {
                get
                {
                    return this.itemAddressField;
                }
                set
                {
                    this.itemAddressField = value;
                }
            }

            /// <remarks/>
            public bool ItemActive
            {
                get
                {
                    return this.itemActiveField;
                }
                set
                {
                    this.itemActiveField = value;
                }
            }

            /// <remarks/>
            public Dependency ItemDependency
            {
                get
                {
                    return this.itemDependencyField;
                }
                set
                {
                    this.itemDependencyField = value;
                }
            }
        }

        /// <remarks/>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.81.0")]
        [System.SerializableAttribute()]
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.ComponentModel.DesignerCategoryAttribute("code")]
        [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "XSD_Source")]
        [System.Xml.Serialization.XmlRootAttribute(Namespace = "XSD_Source", IsNullable = false)]
        public partial class ComboList
        {
            /// <remarks/>
            private int comboIdField;

            private ushort comboIndexField;

            private MultiLangString nameField;

            private ComboListAvailableValues[] availableValuesField;

            private string selectedValueField;

            private SuperValue comboSuperValueField;

            private bool comboActiveField;

            private Dependency comboDependencyField;

            /// <remarks/>
            public int ComboId
            {
                get
                {
                    return this.comboIdField;
                }
                set
                {
                    this.comboIdField = value;
                }
            }

            /// <remarks/>
            public ushort ComboIndex
            {
                get
                {
                    return this.comboIndexField;
                }
                set
                {
                    this.comboIndexField = value;
                }
            }

            /// <remarks/>
            public MultiLangString Name
            {
                get
                {
                    return this.nameField;
                }
                set
                {
                    this.nameField = value;
                }
            }

            /// <remarks/>
            [System.Xml.Serialization.XmlElementAttribute("AvailableValues")]
            public ComboListAvailableValues[] AvailableValues
            {
                get
                {
                    return this.availableValuesField;
                }
                set
                {
                    this.availableValuesField = value;
                }
            }

            /// <remarks/>
            public string SelectedValue
            {
                get
                {
                    return this.selectedValueField;
                }
                set
                {
                    this.selectedValueField = value;
                }
            }

            /// <remarks/>
            public SuperValue ComboSuperValue
            {
                get
                {
                    return this.comboSuperValueField;
                }
                set
                {
                    this.comboSuperValueField = value;
                }
            }

            /// <remarks/>
            public bool ComboActive
            {
                get
                {
                    return this.comboActiveField;
                }
                set
                {
                    this.comboActiveField = value;
                }
            }

            /// <remarks/>
            public Dependency ComboDependency
            {
                get
                {
                    return this.comboDependencyField;
                }
                set
                {
                    this.comboDependencyField = value;
                }
            }
        }

        /// <remarks/>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.81.0")]
        [System.SerializableAttribute()]
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.ComponentModel.DesignerCategoryAttribute("code")]
        [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "XSD_Source")]
        public partial class ComboListAvailableValues
        {
            /// <remarks/>
            private MultiLangString nameField;

            private string keyField;

            private Value valueField;

            /// <remarks/>
            public MultiLangString Name
            {
                get
                {
                    return this.nameField;
                }
                set
                {
                    this.nameField = value;
                }
            }

            /// <remarks/>
            public string Key
            {
                get
                {
                    return this.keyField;
                }
                set
                {
                    this.keyField = value;
                }
            }

            /// <remarks/>
            public Value Value
            {
                get
                {
                    return this.valueField;
                }
                set
                {
                    this.valueField = value;
                }
            }
        }

        /// <remarks/>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.81.0")]
        [System.SerializableAttribute()]
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.ComponentModel.DesignerCategoryAttribute("code")]
        [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "XSD_Source")]
        [System.Xml.Serialization.XmlRootAttribute(Namespace = "XSD_Source", IsNullable = false)]
        public partial class PicturePath
        {
            /// <remarks/>
            private int itemIdField;

            private Name itemNameField;

            private ushort itemIndexField;

            private Value itemValueField;

            /// <remarks/>
            public int ItemId
            {
                get
                {
                    return this.itemIdField;
                }
                set
                {
                    this.itemIdField = value;
                }
            }

            /// <remarks/>
            public Name ItemName
            {
                get
                {
                    return this.itemNameField;
                }
                set
                {
                    this.itemNameField = value;
                }
            }

            /// <remarks/>
            public ushort ItemIndex
            {
                get
                {
                    return this.itemIndexField;
                }
                set
                {
                    this.itemIndexField = value;
                }
            }

            /// <remarks/>
            public Value ItemValue
            {
                get
                {
                    return this.itemValueField;
                }
                set
                {
                    this.itemValueField = value;
                }
            }
        }

        /// <remarks/>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.81.0")]
        [System.SerializableAttribute()]
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.ComponentModel.DesignerCategoryAttribute("code")]
        [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "XSD_Source")]
        [System.Xml.Serialization.XmlRootAttribute(Namespace = "XSD_Source", IsNullable = false)]
        public partial class Gauge
        {
            private GaugeGeneralInfo generalInfoField;

            private GaugeGaugeInfo gaugeInfoField;

            private GaugeDisplayInfo displayInfoField;

            private GaugeSourceInfo sourceInfoField;

            /// <remarks/>
            public GaugeGeneralInfo GeneralInfo
            {
                get
                {
                    return this.generalInfoField;
                }
                set
                {
                    this.generalInfoField = value;
                }
            }

            /// <remarks/>
            public GaugeGaugeInfo GaugeInfo
            {
                get
                {
                    return this.gaugeInfoField;
                }
                set
                {
                    this.gaugeInfoField = value;
                }
            }

            /// <remarks/>
            public GaugeDisplayInfo DisplayInfo
            {
                get
                {
                    return this.displayInfoField;
                }
                set
                {
                    this.displayInfoField = value;
                }
            }

            /// <remarks/>
            public GaugeSourceInfo SourceInfo
            {
                get
                {
                    return this.sourceInfoField;
                }
                set
                {
                    this.sourceInfoField = value;
                }
            }
        }

        /// <remarks/>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.81.0")]
        [System.SerializableAttribute()]
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.ComponentModel.DesignerCategoryAttribute("code")]
        [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "XSD_Source")]
        public partial class GaugeGeneralInfo
        {
            private string gaugeNameField;

            private string guiImageField;

            private Subgroupbox[] subgroupboxField;

            /// <remarks/>
            public string GaugeName
            {
                get
                {
                    return this.gaugeNameField;
                }
                set
                {
                    this.gaugeNameField = value;
                }
            }

            /// <remarks/>
            public string GuiImage
            {
                get
                {
                    return this.guiImageField;
                }
                set
                {
                    this.guiImageField = value;
                }
            }

            /// <remarks/>
            [System.Xml.Serialization.XmlElementAttribute("Subgroupbox")]
            public Subgroupbox[] Subgroupbox
            {
                get
                {
                    return this.subgroupboxField;
                }
                set
                {
                    this.subgroupboxField = value;
                }
            }
        }

        /// <remarks/>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.81.0")]
        [System.SerializableAttribute()]
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.ComponentModel.DesignerCategoryAttribute("code")]
        [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "XSD_Source")]
        public partial class GaugeGaugeInfo
        {
            private MultiLangString gaugeTypeField;

            private Subgroupbox[] subgroupboxField;

            /// <remarks/>
            public MultiLangString GaugeType
            {
                get
                {
                    return this.gaugeTypeField;
                }
                set
                {
                    this.gaugeTypeField = value;
                }
            }

            /// <remarks/>
            [System.Xml.Serialization.XmlElementAttribute("Subgroupbox")]
            public Subgroupbox[] Subgroupbox
            {
                get
                {
                    return this.subgroupboxField;
                }
                set
                {
                    this.subgroupboxField = value;
                }
            }
        }

        /// <remarks/>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.81.0")]
        [System.SerializableAttribute()]
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.ComponentModel.DesignerCategoryAttribute("code")]
        [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "XSD_Source")]
        public partial class GaugeDisplayInfo
        {
            private string displayTypeField;

            private Subgroupbox[] subgroupboxField;

            /// <remarks/>
            public string DisplayType
            {
                get
                {
                    return this.displayTypeField;
                }
                set
                {
                    this.displayTypeField = value;
                }
            }

            /// <remarks/>
            [System.Xml.Serialization.XmlElementAttribute("Subgroupbox")]
            public Subgroupbox[] Subgroupbox
            {
                get
                {
                    return this.subgroupboxField;
                }
                set
                {
                    this.subgroupboxField = value;
                }
            }
        }

        /// <remarks/>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.81.0")]
        [System.SerializableAttribute()]
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.ComponentModel.DesignerCategoryAttribute("code")]
        [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "XSD_Source")]
        public partial class GaugeSourceInfo
        {
            private string sourceTypeField;

            private Subgroupbox[] subgroupboxField;

            /// <remarks/>
            public string SourceType
            {
                get
                {
                    return this.sourceTypeField;
                }
                set
                {
                    this.sourceTypeField = value;
                }
            }

            /// <remarks/>
            [System.Xml.Serialization.XmlElementAttribute("Subgroupbox")]
            public Subgroupbox[] Subgroupbox
            {
                get
                {
                    return this.subgroupboxField;
                }
                set
                {
                    this.subgroupboxField = value;
                }
            }
        }

        /// <remarks/>
        [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.81.0")]
        [System.SerializableAttribute()]
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        [System.ComponentModel.DesignerCategoryAttribute("code")]
        [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "XSD_Source")]
        [System.Xml.Serialization.XmlRootAttribute(Namespace = "XSD_Source", IsNullable = false)]
        public partial class Options
        {
            private Subgroupbox[] generalField;

            private Subgroupbox[] gaugeField;

            private Subgroupbox[] sourceField;

            private Subgroupbox[] logField;

            /// <remarks/>
            [System.Xml.Serialization.XmlArrayItemAttribute("Subgroupbox", IsNullable = false)]
            public Subgroupbox[] General
            {
                get
                {
                    return this.generalField;
                }
                set
                {
                    this.generalField = value;
                }
            }

            /// <remarks/>
            [System.Xml.Serialization.XmlArrayItemAttribute("Subgroupbox", IsNullable = false)]
            public Subgroupbox[] Gauge
            {
                get
                {
                    return this.gaugeField;
                }
                set
                {
                    this.gaugeField = value;
                }
            }

            /// <remarks/>
            [System.Xml.Serialization.XmlArrayItemAttribute("Subgroupbox", IsNullable = false)]
            public Subgroupbox[] Source
            {
                get
                {
                    return this.sourceField;
                }
                set
                {
                    this.sourceField = value;
                }
            }

            /// <remarks/>
            [System.Xml.Serialization.XmlArrayItemAttribute("Subgroupbox", IsNullable = false)]
            public Subgroupbox[] Log
            {
                get
                {
                    return this.logField;
                }
                set
                {
                    this.logField = value;
                }
            }
        }
    }
}
