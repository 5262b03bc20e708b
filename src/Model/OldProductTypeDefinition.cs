/*
 * Static code-to-label tables for product series, special build type and accuracy class. In each
 * table, code 0 is reserved for "N/A".
 */
using System.Collections.Generic;

namespace GarteRio.Model
{
    public static class OldProductTypeDefinition
    {
        /// <summary>
        /// The setters are public, so callers can replace a table. A lookup for a code outside 0–9
        /// throws KeyNotFoundException unless TryGetValue is used.
        /// </summary>
        public static Dictionary<int, string> SeriesDic  { get; set; }
        public static Dictionary<int, string> SpecialTypeDic { get; set; }
        public static Dictionary<int, string> PrecisionDic { get; set; }

        /// <summary>
        /// All three tables are filled once, on first access to any member.
        /// </summary>
        static OldProductTypeDefinition()
        {
            SeriesDic = new Dictionary<int, string>
            {
                { 0, "N/A"},
                { 1, "S"},
                { 2, "M"},
                { 3, "P"},
                { 4, "SC"},
                { 5, "MC"},
                { 6, "SCF"},
                { 7, "MCF"},
                { 8, "EM"},
                { 9, "EMC"},
            };

            SpecialTypeDic = new Dictionary<int, string>
            {
                { 0, "N/A"},
                { 1, "标准型"},
                { 2, "耐高温型"},
                { 3, "耐高压型"},
                { 4, "宽量程型"},
                { 5, "低压损型"},
                { 6, "极低压损型"},
                { 7, "低温型"},
                { 8, "定制型"},
                { 9, "耐腐蚀型"},
            };

            // This table has only codes 0 to 5, fewer than the two tables above.
            PrecisionDic = new Dictionary<int, string>
            {
                { 0, "N/A"},
                { 1, "±1.0%R.D."},
                { 2, "±0.5%R.D."},
                { 3, "±1.0%S.P."},
                { 4, "±0.5%S.P."},
                { 5, "±1.0%F.S."},
            };
        }
    }
}
