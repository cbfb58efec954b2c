using System;

namespace GarroNix
{
    namespace Helper
    {
        public enum GaugeVariant : ushort 
        {
            Not_Used = 0,
            Fuel_Gauge,
            AUX_Voltmeter,
            AUX_Pyrometer,
            AUX_Ammeter,
            AUX_PressureOil,
            AUX_WaterTemp,
            AUX_EngineOilTemp,
            AUX_PressureAir,
            AUX_PressureBrake,
            AUX_PressureGear,
            AUX_PressureTurbo,
            AUX_HydraulicTemp,
            AUX_CylinderTemp,
            AUX_DieselExhaustFluid,
            Tachometer_without_display,
            Speedometer_with_display,
            Tachometer_with_display
        };

        public enum GaugeType { 
            Tank_level = 0,
            Voltmeter,
            Pyrometer,
            Amperemeter,
            Pressure_Oil,
            Temperature_Water,
            Temperature_Engine_Oil,
            Pressure_Air,
            Pressure_Brake,
            Pressure_Gear,
            Pressure_Turbo,
            Temperature_Hydraulic,
            Temperature_Cylinder,
            Diesel_Exhaust_Fluid,
            Tachometer,
            Speedometer,
            Unknown,
        }

        public struct Data
        {
            public int Id;
            public UInt16 Index;
            public Byte[] Value;
            public UInt32 ByteOffset;
            public UInt32 BitOffset;

            public XML.ValueEnum ValueType;
            public XML.ValueEnum SuperValueType;
        }
    }

    namespace XML
    {
        [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.81.0")]
        [System.SerializableAttribute()]
        [System.Xml.Serialization.XmlTypeAttribute(Namespace = "XSD_Source")]
        public enum UnitEnum {
        
            km,
            
            kmh,
            
            [System.Xml.Serialization.XmlEnumAttribute("l/km")]
            lkm,
            
            mi,
            
            mph,
            
            mpg,
            
            celsius,
            
            farenheit,
            
            percent,
            
            NaN,
        }

        [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.81.0")]
        [System.SerializableAttribute()]
        [System.Xml.Serialization.XmlTypeAttribute(Namespace = "XSD_Source")]
        public enum ValueEnum {

            Not_Used,

            Bool,

            Int8,

            UInt8,

            Int16,

            UInt16,

            Int32,

            UInt32,

            Int64,

            UInt64,

            Double,

            String,

            ByteArray,
        }
    }
}
