/*
 * Decodes a 16-byte product type block into a short product code and a multi-line description.
 * ParsePDT5X reads four big-endian 32-bit words and walks the PdtDict.pdt_type tables in order,
 * the table at index k reading word k and cutting each field out by bit position and width. Every
 * non-reserved field adds a "name:value" description line. Fields of the first word build the
 * code, and the flow code of the second word appends a dash, the number and the unit captured from
 * the first word; both results return through the ref strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GarteRio.Common
{
    /// <summary>
    /// bit_pos is the lowest bit of the field within its 32-bit word and bit_len its width;
    /// disp_type picks the rendering ("trans", "ant", "dcode", "2dcode", "4dcode" or "none"), and a
    /// decoded value is used as an index into trans_list.
    /// </summary>
    public struct PDT5x
    {
        public string desc { get; set; }
        public int bit_pos { get; set; }
        public int bit_len { get; set; }
        public string disp_type { get; set; }
        public List<string> trans_list { get; set; }

        public PDT5x(string desc, int bit_pos, int bit_len, string disp_type, List<string> trans_list)
        {
            this.desc = desc;
            this.bit_pos = bit_pos;
            this.bit_len = bit_len;
            this.disp_type = disp_type;
            this.trans_list = trans_list;
        }
    }
    public struct PdtDict
    {
        /// <summary>
        /// Fields are listed from high bits to low, and in every table their ranges tile all 32
        /// bits without gaps: here 29+3=32, 25+4=29, 20+5=25, and so on down to 0+5=5.
        /// </summary>
        public static List<PDT5x> pdt_type_1 = new List<PDT5x>
        {
            new PDT5x("原理", 29, 3, "trans", new List<string> { "PRT" }),
            new PDT5x("代际", 25, 4, "trans", new List<string> { "1","1P","1X","2" }),
            new PDT5x("系列", 20, 5, "trans", new List<string> { "E","M","S","P","EC","MC","SC","EPC","MPC","SPC" }),
            new PDT5x("后缀", 17, 3, "trans",  new List<string> { "100","200","300" }),
            new PDT5x("行业", 11, 6, "ant",  new List<string> { "A","B","C","D","E","F"}),
            new PDT5x("单位", 5, 6, "trans", new List<string> { "SuLM", "SCCM", "SLM", "NMPH" }),
            new PDT5x("预留", 0, 5, "none", new List<string>())
        };

        public static List<PDT5x> pdt_type_2 = new List<PDT5x>
        {    
            new PDT5x("流量码", 16, 16, "dcode", new List<string>()),
            new PDT5x("通信方式", 11, 5, "ant", new List<string> { "普通(仅485)","0-5V","4-20mA","Profibus-DP","EtherCAT" }),
            new PDT5x("电路接口", 6, 5, "ant", new List<string> { "AC4+DB9M", "AC4+DB9F", "DB9M", "AC8", "AC4+RJ45", "DB9M+DB9F", "AC4+DB9M+DB9F", "DB9M+RJ45" }),
            new PDT5x("供电方式", 1, 5, "ant", new List<string> { "24V", "±15V" }),
            new PDT5x("预留", 0, 1, "none", new List<string>())
        };

        public static List<PDT5x> pdt_type_3 = new List<PDT5x>
        { 
            new PDT5x("气路类型", 27, 5, "ant", new List<string> { "G螺纹", "VCR", "卡套", "下进下出", "VCO" }),
            new PDT5x("接口尺寸", 22, 5, "ant", new List<string> { "1/8", "1/4", "1/2", "3/4", "1", "3/2", "2" , "3"}),
            new PDT5x("工作压力", 17, 5, "ant", new List<string> { "普通型", "高压型", "负压型" }),
            new PDT5x("工作压差", 12, 5, "ant", new List<string> { "普通型", "低压损型", "极低压损型"}),
            new PDT5x("工作温度", 7, 5, "ant", new List<string> { "普通型", "高温型", "低温型" }),
            new PDT5x("快速响应", 2, 5, "ant", new List<string> { "普通型", "快速响应型" }),
            new PDT5x("预留", 0, 2, "none", new List<string>())
        };
        
        public static List<PDT5x> pdt_type_4 = new List<PDT5x>
        { 
            new PDT5x("耐腐蚀性", 27, 5, "ant", new List<string> { "普通型", "耐腐蚀一级", "耐腐蚀二级"}),
            new PDT5x("阀门位置", 22, 5, "ant", new List<string> { "普通(后置)", "阀门前置型"}),
            new PDT5x("定制号", 6, 16, "dcode", new List<string>()),
            new PDT5x("预留", 0, 6, "none", new List<string>())
        };

        /// <summary>
        /// List position is the word index: entry k is decoded against the k-th 32-bit word, so
        /// these four tables must stay in word order, matching the four words read from the buffer.
        /// </summary>
        public static List<List<PDT5x>> pdt_type = new List<List<PDT5x>>
        {
            pdt_type_1, pdt_type_2, pdt_type_3, pdt_type_4
        };
    }

    public class Pdt5x
    {
        public static void ParsePDT5X(byte[] buff, ref string simple, ref string detail)
        {
            List<uint> codes = new List<uint>();
        
            // 将前16个字节解析为四个32位整数
            codes.Add(((uint)buff[0] << 24) | ((uint)buff[1] << 16) | ((uint)buff[2] << 8) | buff[3]); // Big-endian
            codes.Add(((uint)buff[4] << 24) | ((uint)buff[5] << 16) | ((uint)buff[6] << 8) | buff[7]);
            codes.Add(((uint)buff[8] << 24) | ((uint)buff[9] << 16) | ((uint)buff[10] << 8) | buff[11]);
            codes.Add(((uint)buff[12] << 24) | ((uint)buff[13] << 16) | ((uint)buff[14] << 8) | buff[15]);

            string temp_simple = "";
            int cnt = 0;
            string unit = "";
            List<string> sub_v_disp = new List<string>();
       
        
            string temp_detail = "";
         

            foreach (var lst in PdtDict.pdt_type)
            {
                foreach (var _pdt in lst)
                {
                    try
                    {
                        // "预留" fields add nothing to either output.
                        if (_pdt.desc != "预留")
                        {
                            string sub_v;
                            // Example: word 0x00300000 with bit_pos 20 and bit_len 5 gives
                            // (0x00300000 >> 20) & 0x1F = 3, so 系列 shows "P".
                            int value = (int)(((codes[cnt] >> _pdt.bit_pos) & ((1UL << _pdt.bit_len) - 1)));
                            sub_v = _pdt.desc + ":";
                            // Any field with a list shows its list entry, "ant" fields included;
                            // disp_type only matters for list-less fields. An "ant" value past the
                            // list shows as the number, so the short code below still gets its "A";
                            // past any other list the index throws, and that field's line is left out.
                            if (_pdt.trans_list.Count != 0)
                            {
                                sub_v += _pdt.disp_type == "ant" && value >= _pdt.trans_list.Count ? $"{value:D1}" : _pdt.trans_list[value];
                                
                            }
                            else
                            {
                                if (_pdt.disp_type == "dcode")
                                {
                                    // D1 sets only a minimum of one digit, so 7 stays "7" and 1234
                                    // stays "1234".
                                    sub_v += $"{value:D1}";
                                }
                                else if (_pdt.disp_type == "2dcode")
                                {
                                    sub_v += $"{value:D2}";
                                }
                                else if (_pdt.disp_type == "4dcode")
                                {
                                    sub_v += $"{value:D4}";
                                }
                            }

                            sub_v_disp.Add(sub_v);
                            sub_v_disp.Add("\n");
                            
                            if (cnt == 0)
                            {
                                // The unit is held back for the flow code of word 1 instead of
                                // being appended here; continue only skips the code steps, because
                                // its description line has already been added.
                                if (_pdt.desc == "单位")
                                {
                                    unit = _pdt.trans_list[value];
                                    continue;
                                }

                                // "ant" values become letters: 0 gives "A" and 1 gives "B", while
                                // a value past the list also gives "A".
                                if (_pdt.disp_type == "ant")
                                {
                                    if (value >= _pdt.trans_list.Count)
                                    {
                                        temp_simple += "A";
                                    }
                                    else if (value >= 25)
                                    {
                                        temp_simple += "Z";
                                    }
                                    else
                                    {
                                        temp_simple += ((char)(65 + value)).ToString();
                                    }
                                }

                                // "trans" fields append their list text. Example: 原理 0, 代际 2, 系列
                                // 3, 后缀 0 and 行业 1 give "PRT" + "1X" + "P" + "100" + "B" =
                                // "PRT1XP100B".
                                if (_pdt.disp_type == "trans")
                                {
                                    temp_simple += _pdt.trans_list[value];
                                }
                                else if (_pdt.disp_type == "2dcode")
                                {
                                    temp_simple += $"{value:D2}";
                                }
                                else if (_pdt.disp_type == "4dcode")
                                {
                                    temp_simple += $"{value:D4}";
                                }
                            }

                            if (cnt == 1)
                            {
                                // Completes the code with the flow number padded to four digits
                                // and then the unit: flow 50 with unit "SLM" turns "PRT1XP100B"
                                // into "PRT1XP100B-0050SLM"; a value above 9999 keeps all its
                                // digits, and if 单位 failed the unit is "".
                                if (_pdt.desc == "流量码")
                                {
                                    temp_simple += "-";
                                    temp_simple += $"{value:D4}";
                                    temp_simple += unit;
                                }
                            }

                         
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed field is printed to the console and skipped, and the loop goes
                        // on with the next field.
                        Console.WriteLine(ex);
                    }
                }

                cnt++;
            }

            if (sub_v_disp.Count > 0)
            {
                // Drops the final "\n" entry so the description ends on its last field line.
                sub_v_disp.RemoveAt(sub_v_disp.Count-1);
            }
            foreach (var item in sub_v_disp)
            {
                temp_detail += item;
            }

            simple = temp_simple;
            detail = temp_detail;
        }
    }
}
