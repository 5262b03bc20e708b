/*
 * Turns at least 24 bytes of Modbus register data into a product code and a multi-line
 * description. GetProductInfoFromModbus splits the data into six big-endian words, and
 * ProductSubParse stores each field's display text in ProductDict under its Chinese name. The code
 * is then built from those entries, and InfoFinal writes the description to the static
 * InfoDetail1X.Message, which is read back. Both steps read ProductDict, so all six words must be
 * parsed first; the dictionary persists between calls, and each call overwrites its keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;

namespace GarteRio.Common
{
    public class ProductInfo
    {
        public Dictionary<string, string> ProductDict { get; set; } = new Dictionary<string, string>();
        
        /// <summary>
        /// Example: bytes 12 34 56 78 give 0x12345678; a first byte of 0x80 or more makes the int
        /// shift negative, and the uint cast keeps the same bits.
        /// </summary>
        private static uint ParseUInt32BigEndian(byte[] data, int startIndex)
        {
            return (uint)((data[startIndex] << 24) | (data[startIndex + 1] << 16) |
                         (data[startIndex + 2] << 8) | data[startIndex + 3]);
        }

        public (string pdtCode, string pdtDetail) GetProductInfoFromModbus(byte[] data)
        {
            // Bytes beyond the first 24 are ignored.
            if (data.Length < 24)
                throw new ArgumentException("Modbus 数据长度不足。");

            var pdtTypeArr = new List<uint>();
            for (var i = 0; i < 6; i++)
            {
                uint value = ParseUInt32BigEndian(data, i * 4);
                pdtTypeArr.Add(value);
            }
            
            for (var idx = 0; idx < pdtTypeArr.Count; idx++)
            {
                // typeCnt is one-based, so word 0 goes to PdtType1; the int cast makes words of
                // 0x80000000 and up negative, and for fields narrower than 32 bits the mask
                // removes the sign bits that >> copies in.
                ProductSubParse(idx + 1, (int)pdtTypeArr[idx]);
            }
            string pdtCode = GetProductCode();
            string pdtDetail = "";
            InfoFinal();   
            pdtDetail = InfoDetail1X.Message;
            return (pdtCode, pdtDetail);
        }
        
        private void ProductSubParse(int typeCnt, int pdtTypeCode)
        {
            List<PdtType> PdtInfo = new List<PdtType>();
            switch (typeCnt)
            {
                case 1:
                    PdtInfo = DeviceInfoDict1X.PdtType1;
                    break;
                case 2:
                    PdtInfo = DeviceInfoDict1X.PdtType2;    
                    break;
                case 3:
                    PdtInfo = DeviceInfoDict1X.PdtType3;
                    break;
                case 4:
                    PdtInfo = DeviceInfoDict1X.PdtType4;
                    break;
                case 5:
                    PdtInfo = DeviceInfoDict1X.PdtType5;
                    break;
                case 6:
                    PdtInfo = DeviceInfoDict1X.PdtType6;
                    break;
                // Any count outside 1 to 6 parses nothing.
                default:return;
            }

            foreach (var pdt in PdtInfo)
            {
                try
                {
                    // Example: word 0x12345678 with BitPos 24 and BitLen 8 gives 0x12 = 18.
                    // The 1UL mask keeps all 32 bits for the 32-bit 定制号 field.
                    var value = (pdtTypeCode >> pdt.BitPos) & (int)((1UL << pdt.BitLen) - 1);
                    // "none" fields are neither stored nor shown.
                    if (pdt.DispType != "none")
                    {
                        pdt.Value = value;  // 更新 PdtType 中的值
                        ProductDict[pdt.Desc] = pdt.DisplayStr; // 更新字典
                        // Series sits in word 1, which is parsed before word 2, so the unit field
                        // of the same decode already uses pressure units. Any other series puts the
                        // flow units back in the static table.
                        if (ProductDict.ContainsKey("系列") && 
                            (ProductDict["系列"] == "EPC" || ProductDict["系列"] == "MPC" || ProductDict["系列"] == "SPC"))
                        {
                            DeviceInfoDict1X.PdtType2[2].TransList = new List<string>() { "kPa", "MPa", "Pa", "bar", "mbar", "torr", "atm", "psi"};
                        }
                        else
                        {
                            DeviceInfoDict1X.PdtType2[2].TransList = DeviceInfoDict1X.FlowUnits;
                        }
                    }
                }
                catch (Exception)
                {
                    // A failed field leaves its previous ProductDict entry, if any, in place.
                    continue; // 如果解析失败，继续下一次循环
                }
             }
         }
        
        private string GetProductCode()
        {
            // Pieces are joined in a fixed order that differs from table order and leaves out 原理:
            // series, suffix and industry, then generation, then flow code with unit, then five
            // interface letters, then six working-condition letters. For example, "M"+"120"+"A",
            // "1X" and "500"+"SLPM" start the code as "M120A-1X-500SLPM-".
            string pdtCode;
            try
            {
                // 拼接代码
                pdtCode = ProductDict["系列"] + ProductDict["后缀"] + ProductDict["行业"] + "-" +
                             ProductDict["代际"] + "-" +
                             ProductDict["流量码"] + ProductDict["单位"] + "-" +
                             ProductDict["通信方式"] + ProductDict["电路接口"] +
                             ProductDict["供电方式"] + ProductDict["气路类型"] + ProductDict["接口尺寸"] + "-"
                             + ProductDict["工作压力"] + ProductDict["工作压差"] + ProductDict["工作温度"] +
                             ProductDict["快速响应"] + ProductDict["特殊用途"] + ProductDict["阀门位置"];

                // 如果定制号存在且不为0，拼接定制号
                if (ProductDict.ContainsKey("定制号") && ProductDict["定制号"] != "0")
                {
                    pdtCode += "-" + ProductDict["定制号"];
                }

                // 将拼接的字符串按 '-' 分割，并去除空项
                var strArr = pdtCode.Split('-');
                // Dropping empty pieces keeps an empty entry from leaving "--" or a dash at either
                // end.
                pdtCode = string.Join("-", strArr.Where(s => !string.IsNullOrEmpty(s)));
            }
            catch
            {
                // Any missing key throws KeyNotFoundException, and the code comes back empty.
                pdtCode = "";
            }

            return pdtCode;
        }

        private void InfoFinal()
        {
            List<string> infoList = new List<string>();

            // 遍历所有的 PdtAll 列表
            foreach (var pdtSubList in DeviceInfoDict1X.PdtAll)
            {
                foreach (var pdt in pdtSubList)
                {
                    if (pdt.DispType == "trans")
                    {
                        // Looks up the stored text and reads it back, so the line shows that same
                        // text, for example "单位 : SLPM".
                        var num = pdt.TransList.IndexOf(ProductDict[pdt.Desc]);
                        infoList.Add(pdt.Desc + " : " + pdt.TransList[num]);
                    }
                    else if (pdt.DispType == "ant")
                    {
                        // Turns the letter back into an index: "C" gives 2, and "Z" gives 25,
                        // which is 定制型 for 行业 and "未知" for any shorter list.
                        int num = char.ToUpper(ProductDict[pdt.Desc][0]) - 65;
                        if (num >= 0 && num < pdt.TransList.Count)
                            infoList.Add(pdt.Desc + " : " + pdt.TransList[num]);
                        else
                            infoList.Add(pdt.Desc + " : 未知");
                    }
                    else if (pdt.DispType == "dcode")
                    {
                        infoList.Add(pdt.Desc + " : " + ProductDict[pdt.Desc]);
                    }
                }
            }

            // Lines follow PdtAll order with no trailing newline; the message is static, so the
            // last call on any instance wins.
            InfoDetail1X.Message = string.Join("\n", infoList);
        }
    }

    /// <summary>
    /// Holds the last description built by ProductInfo.InfoFinal, shared by all instances; it
    /// starts empty.
    /// </summary>
    public static class InfoDetail1X
    {
        public static string Message { get; set; } = "";
    }
}
