/*
 * PdtType describes one bit field of a 32-bit product word and turns the value last stored in it
 * into display text according to DispType. DeviceInfoDict1X holds six such tables, one per word,
 * in the order ProductInfo decodes them. The PdtType objects are static and shared, so each decode
 * overwrites the Value left by the previous one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GarteRio.Common
{
    public class PdtType
    {
        public string Desc { get; set; }
        public int BitPos { get; set; }
        public int BitLen { get; set; }
        public string Prefix { get; set; }
        public string DispType { get; set; }
        public List<string> TransList { get; set; }

        /// <summary>
        /// Holds the field value set by ProductInfo.ProductSubParse, which DisplayStr reads.
        /// </summary>
        private int _value;

        /// <summary>
        /// A null transList becomes an empty list, so the Count checks in DisplayStr never meet
        /// null.
        /// </summary>
        public PdtType(string desc, int bitPos, int bitLen, string prefix = null, string dispType = null, List<string> transList = null)
        {
            Desc = desc;
            BitPos = bitPos;
            BitLen = bitLen;
            Prefix = prefix;
            DispType = dispType;
            TransList = transList ?? new List<string>();

        }

        public int Value
        {
            get => _value;
            set => _value = value;
        }


        public string DisplayStr
        {
            get
            {
                // Example: "dcode" 500 gives "500", "4dcode" 50 gives "0050", and "none" gives ""
                // whatever the value.
                if (DispType == "dcode")
                    return $"{_value}";
                else if (DispType == "4dcode")
                    return $"{_value:D4}";
                else if (DispType == "trans")
                {
                    // An out-of-range value shows the first entry, so a "trans" field needs at
                    // least one entry.
                    return _value < TransList.Count ? TransList[_value] : TransList[0];
                }
                else if (DispType == "ant")
                {
                    // A value past the list and a value of 25 or more both show "Z"; for 行业, whose
                    // list has 26 entries, 2 shows "C" and 25 shows "Z".
                    if (_value >= TransList.Count)
                        return "Z";
                    else if (_value >= 25) // ASCII 'Z' is 90, and 'A' starts at 65
                        return "Z";
                    else
                        return ((char)(65 + _value)).ToString(); // ASCII 'A' is 65
                }
                else if (DispType == "none")
                    return "";
                else
                    return _value.ToString();
            }
        }
    }

    /// <summary>
    /// In every table the fields tile bits 31 down to 0 without gaps; PdtType1, for example, runs
    /// 28+4=32, 22+6=28, 14+8=22, 0+14=14.
    /// </summary>
    public static class DeviceInfoDict1X
    {
        public static List<PdtType> PdtType1 = new List<PdtType>
        {
            new PdtType("原理", 28, 4, null, "trans", new List<string> { "PRT" }),
            new PdtType("代际", 22, 6, null, "trans", new List<string> { "1", "1P", "1X", "2", "3" }),
            new PdtType("系列", 14, 8, null, "trans", new List<string> { "E", "M", "S", "P", "EC", "MC", "SC", "EPC", "MPC", "SPC", "T", "TC", "TPC" }),
            new PdtType("后缀", 0, 14, null, "dcode", new List<string>()),
        };

        /// <summary>
        /// PdtType2 must stay declared above FlowUnits: static fields initialize in text order, and
        /// FlowUnits reads PdtType2[2] when it runs.
        /// </summary>
        public static List<PdtType> PdtType2 = new List<PdtType>
        {
            new PdtType("行业", 24, 8, null, "ant", new List<string> { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y","定制型" }),
            new PdtType("流量码", 8, 16, null, "dcode", new List<string>()),
            new PdtType("单位", 0, 8, null, "trans", new List<string> { "SuLM", "SCCM", "SLPM", "SCMH", "SCFH", "SuLS", "SCCS", "SLPS", "SCMS", "SCFS", "SuLH", "SCCH", "SLPH", "SCMM", "SCFM", "GPS", "GPM", "GPH", "KGPS", "KGPM", "KGPH"})
        };

        /// <summary>
        /// The flow units of PdtType2[2], which ProductSubParse puts back after a pressure series.
        /// </summary>
        public static readonly List<string> FlowUnits = PdtType2[2].TransList;

        /// <summary>
        /// In these "ant" lists the last entry is 定制型; because ProductInfo.InfoFinal turns the
        /// letter back into an index, "H" for 通信方式 (value 7) reads 定制型 again.
        /// </summary>
        public static List<PdtType> PdtType3 = new List<PdtType>
        {  
            new PdtType("通信方式", 24, 8, null, "ant", new List<string> { "普通(仅485)", "模拟0-5V", "模拟4-20mA", "Profibus-DP", "EtherCAT", "PROFINET", "模拟0-10V","定制型" }),
            new PdtType("电路接口", 16, 8, null, "ant", new List<string> { "AC4+DB9M", "AC4+DB9F", "DB9M", "AC8", "AC4+RJ45", "DB9M+DB9F", "AC4+DB9M+DB9F", "DB9M+RJ45", "AC4+DB9M+RJ45", "AC6", "AC8+AC8","定制型" }),
            new PdtType("供电方式", 8, 8, null, "ant", new List<string> { "24V", "18650电池","定制型" }),
            new PdtType("预留", 0, 8, null, "none", new List<string>())
        };
        
        public static List<PdtType> PdtType4 = new List<PdtType>
        {
            new PdtType("气路类型", 24, 8, null, "ant", new List<string> { "G螺纹", "VCR", "卡套", "下进下出", "VCO","定制型" }),
            new PdtType("接口尺寸", 16, 8, null, "ant", new List<string> { "1/8", "1/4", "1/2", "3/4", "1", "1-3/2", "2", "3", "3mm", "6mm", "8mm", "10mm", "12mm", "14mm", "16mm", "4mm","3/8","定制型" }),
            new PdtType("工作压力", 8, 8, null, "ant", new List<string> { "标准型", "高压型", "负压型","定制型" }),
            new PdtType("工作压差", 0, 8, null, "ant", new List<string> { "标准型", "低压损型", "极低压损型","定制型" })
        };

        public static List<PdtType> PdtType5 = new List<PdtType>
        {
            new PdtType("工作温度", 24, 8, null, "ant", new List<string> { "标准型", "高温型", "低温型","定制型"}),
            new PdtType("快速响应", 16, 8, null, "ant", new List<string> { "标准型", "快速响应型","定制型" }),
            new PdtType("特殊用途", 8, 8, null, "ant", new List<string> { "FKM", "FFKM", "EPDM", "Neoprene","定制型" }),
            new PdtType("阀门位置", 0, 8, null, "ant", new List<string> { "普通(后置)", "阀门前置型","定制型" })
        };
        
        /// <summary>
        /// 定制号 fills all 32 bits, and ProductInfo leaves it out of the code when it shows "0".
        /// </summary>
        public static List<PdtType> PdtType6 = new List<PdtType>
        {
            new PdtType("定制号", 0, 32, null, "dcode", new List<string>())
        };

        /// <summary>
        /// Position here matches word order, and ProductInfo.InfoFinal builds its description lines
        /// in this order.
        /// </summary>
        public static List<List<PdtType>> PdtAll = new List<List<PdtType>>
        {
            PdtType1, PdtType2, PdtType3, PdtType4, PdtType5, PdtType6
        };

    }
}
