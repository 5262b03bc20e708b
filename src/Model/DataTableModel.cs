/*
 * Static lookup tables map integer device codes to display labels, and one method turns a label
 * back into its code. The tables cover units, standard temperatures, serial and DeviceNet port
 * settings, control modes, and valve and totaliser states. The static constructor fills every
 * table once, before the class is first used. The setters are public, so any caller can swap a
 * table out. FindKeyByValue works on any of these tables and does a reverse lookup by scanning the
 * entries.
 */
using System;
using System.Collections.Generic;

namespace GarteRio.Model
{
    public static class DataTableModel
    {
        //体积单位
        public static Dictionary<int,string> VolumeUnitDic { get; set; }

        //温度单位
        public static Dictionary<int, string> TempUnitDic { get; set; }

        //压力单位
        public static Dictionary<int, string> PressureUnitDic { get; set; }

        //流量单位
        public static Dictionary<int, string> FlowUnitDic { get; set; }

        //工作流量单位
        public static Dictionary<int, string> WorkFlowUnitDic { get; set; }  

        //标准温度
        public static Dictionary<int, string> StandardTempDic { get; set; }  

        //端口波特率
        public static Dictionary<int, string> BaudrateDic { get; set; }
        
        //Device-Net端口波特率
        public static Dictionary<int, string> DNBaudrateDic { get; set; }

        //Device-Net输入实例
        public static Dictionary<int, string> DNInputInstanceDic { get; set; }

        //Device-Net输出实例
        public static Dictionary<int, string> DNOutputInstanceDic { get; set; }

        //控制模式
        public static Dictionary<int, string> ControlMode { get; set; }

        //阀门状态对象
        public static Dictionary<int, string> ValveObject { get; set; }

        //阀门状态
        public static Dictionary<int, string> ValveStatus { get; set; }

        //累计信号对象
        public static Dictionary<int, string> SumFlowObject { get; set; }

        //累计信号状态
        public static Dictionary<int, string> SumFlowStatus { get; set; }

        /// <summary>
        /// Keys are the raw codes, and they are not always contiguous or zero-based. The tables
        /// below show how each set is numbered.
        /// </summary>
        static DataTableModel()
        {
            //体积单位
            VolumeUnitDic = new Dictionary<int, string>
            {
                { 0, "μL" },
                { 1, "mL" },
                { 2, "L" },
                { 3, "m³" },
                { 4, "Ft³" },
                { 5, "g" },
                { 6, "kg" },
            };

            //温度单位
            TempUnitDic = new Dictionary<int, string>
            {
                { 0, "℃" },
                { 1, "K" },
                { 2, "℉" },
            };

            //压力单位
            PressureUnitDic = new Dictionary<int, string>
            {
                { 0, "kPa" },
                { 1, "MPa" },
                { 2, "Pa" },
                { 3, "bar" },
                { 4, "mbar" },
                { 5, "torr" },
                { 6, "atm" },
                { 7, "psi" },
            };

            //标志标况流量单位
            FlowUnitDic = new Dictionary<int, string>
            {
                { 0, "SμLM" },
                { 1, "SCCM" },
                { 2, "SLPM" },
                { 3, "SCMH" },
                { 4, "SCFH" },
                { 5, "SμLS" },
                { 6, "SCCS" },
                { 7, "SLPS" },
                { 8, "SCMS" },
                { 9, "SCFS" },
                { 10, "SμLH" },
                { 11, "SCCH" },
                { 12, "SLPH" },
                { 13, "SCMM" },
                { 14, "SCFM" },
                { 15, "GPS" },
                { 16, "GPM" },
                { 17, "GPH" },
                { 18, "KGPS" },
                { 19, "KGPM" },
                { 20, "KGPH" },
            };

            //工况流量单位
            WorkFlowUnitDic = new Dictionary<int, string>
            {
                { 0, "μLM" },
                { 1, "CCM" },
                { 2, "LPM" },
                { 3, "CMH" },
                { 4, "CFH" },
                { 5, "μLS" },
                { 6, "CCS" },
                { 7, "LPS" },
                { 8, "CMS" },
                { 9, "CFS" },
                { 10, "μLH" },
                { 11, "CCH" },
                { 12, "LPH" },
                { 13, "CMM" },
                { 14, "CFM" },
                { 15, "GPS" },
                { 16, "GPM" },
                { 17, "GPH" },
                { 18, "KGPS" },
                { 19, "KGPM" },
                { 20, "KGPH" },
            };

            // Only four reference temperatures are coded, 0 to 3.
            StandardTempDic = new Dictionary<int, string>
            {
                { 0, "0℃" },
                { 1, "15℃" },
                { 2, "20℃" },
                { 3, "25℃" },
            };

            // The codes do not follow speed order. 9600 is code 0, faster rates take 1–4 and
            // slower rates take 5–7. For example, code 4 gives "115200" and code 7 gives "1200".
            BaudrateDic = new Dictionary<int, string>
            {
                { 7, "1200" },
                { 6, "2400" },
                { 5, "4800" },
                { 0, "9600" },
                { 1, "19200" },
                { 2, "38400" },
                { 3, "57600" },
                { 4, "115200" },
            };

            // DeviceNet rates have only three codes, 0 to 2.
            DNBaudrateDic = new Dictionary<int, string>
            {
                { 0, "125K" },
                { 1, "250K" },
                { 2, "500K" },
            };

            // Input instance codes start at 7 and end at 13, and 0 is not among them.
            DNInputInstanceDic = new Dictionary<int, string>
            {
                { 7, "主机输入实例1" },
                { 8, "主机输入实例2" },
                { 9, "主机输入实例3" },
                { 10, "主机输入实例4" },
                { 11, "主机输入实例5" },
                { 12, "主机输入实例6" },
                { 13, "主机输入实例7" },
            };

            // Only codes 5 and 6 are defined for output instances.
            DNOutputInstanceDic = new Dictionary<int, string>
            {
                { 5, "主机输出实例1" },
                { 6, "主机输出实例2" },
            };


            // Two control modes, 0 and 1, are listed.
            ControlMode = new Dictionary<int, string>
            {
                { 0, "数字信号控制" },
                { 1, "模拟信号控制" },
            };

            // Valve object codes 0–2 choose the quantity the valve acts on. Codes 0 and 1 reuse
            // the same labels as SumFlowObject.
            ValveObject = new Dictionary<int, string>
            {
                { 0, "标况流量" },
                { 1, "工况流量" },
                { 2, "压力" },
            };

            // Valve state codes run from 0 to 3.
            ValveStatus = new Dictionary<int, string>
            {
                { 0, "阀门全开" },
                { 1, "阀门控制" },
                { 2, "阀门关闭" },
                { 3, "阀门保持" },
            };

            // The totaliser object can only be one of the two flow kinds, coded 0 and 1.
            SumFlowObject = new Dictionary<int, string>
            {
                { 0, "标况流量" },
                { 1, "工况流量" },
            };

            // Totaliser states are coded 0 to 2.
            SumFlowStatus = new Dictionary<int, string>
            {
                { 0, "开始累计" },
                { 1, "暂停累计" },
                { 2, "停止累计" },
            };

        }

        /// <summary>
        /// Returns the first key, in enumeration order, whose label matches ignoring case. For
        /// example, "ml" in VolumeUnitDic gives 1.
        /// </summary>
        public static int FindKeyByValue(Dictionary<int, string> dictionary, string value)
        {
            foreach (var kvp in dictionary)
            {
                // A null value never matches, because string.Equals with a null argument is false.
                // In that case the loop ends and falls through to 0.
                if (kvp.Value.Equals(value, StringComparison.OrdinalIgnoreCase))
                {
                    return kvp.Key;
                }
            }
            // A missing label gives 0, the same result as a label whose key is 0, such as "9600"
            // in BaudrateDic. In DNInputInstanceDic, 0 is not a valid key at all.
            return 0; // Handle if the value is not found in the dictionary
        }
    }

}
