/*
 * Defines the catalogue of gases a device can be set to, with each medium identified by an integer
 * index. It also defines a bindable member type that pairs a medium index with a percentage.
 * MediumCollection builds 77 media, indexed 0 to 76, in its static constructor. It also keeps a
 * second list without the "Mixed" entry at index 0, which GetMediumName does not use.
 * GetMediumName turns a device-reported index into a short name and returns "N/A" for unknown
 * indexes. Both lists hold the same Medium objects.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace GarteRio.Model
{
    /// <summary>
    /// A plain record with no change notification. Editing a field after binding will not refresh
    /// the UI.
    /// </summary>
    public class Medium
    {
        /// <summary>
        /// This is the numeric code the device uses for the medium, and GetMediumName looks entries
        /// up by it.
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// For simple gases this is the chemical formula, such as "CO2", and AlternativeEnglishName
        /// holds the full name. Refrigerants repeat the same code in all three names.
        /// </summary>
        public string EnglishName { get; set; }
        public string ChineseName { get; set; }
        public string AlternativeEnglishName { get; set; }
    }

    /// <summary>
    /// One part of a mixture: a medium index with its percentage. The setters raise change notices
    /// so bound editors update.
    /// </summary>
    public class MediumMember : Common.NotifyBase, ICloneable
    {
        /// <summary>
        /// This is meant to hold a Medium.Index value, but no check ties it to the catalogue.
        /// </summary>
        private int _Index;
        public int Index
        {
            get { return _Index; }
            set { _Index = value; DoNotify("Index"); }
        }
        private float _Percentage;
        public float Percentage
        {
            get { return _Percentage; }
            set { _Percentage = value; DoNotify("Percentage"); }
        }

        /// <summary>
        /// The copy has the same Index and Percentage. Both are value types, so changing the copy
        /// leaves the original untouched.
        /// </summary>
        public object Clone()
        {
            return new MediumMember()
            {
                Index= Index,
                Percentage= Percentage,
            };
        }
    }

    /// <summary>
    /// Static catalogue shared by the whole process. It is filled once by the static constructor
    /// before its first use.
    /// </summary>
    public static class MediumCollection
    {
        /// <summary>
        /// Each entry's Index matches its position when the collection is built, 0 to 76. Both
        /// properties have public setters, so that link holds only until someone replaces or
        /// reorders the list.
        /// </summary>
        public static ObservableCollection<Medium> Mediums { get; set; }
        /// <summary>
        /// The list holds 76 entries. It is a separate collection copied from Mediums at start-up,
        /// so items added to or removed from Mediums later do not show up here. The Medium objects
        /// themselves are shared, so editing one affects both lists.
        /// </summary>
        public static ObservableCollection<Medium> FilteredMediums { get; set; }  //去除混合工质

        /// <summary>
        /// Mediums must be fully built before FilteredMediums is copied from it. That is why the
        /// assignments are in this order.
        /// </summary>
        static MediumCollection()
        {
            // To add a medium, append it with the next free index, 77. Indexes are compared
            // against device values, so changing an existing index changes which name a device
            // code shows.
            Mediums = new ObservableCollection<Medium>
            {
                new Medium { Index = 0, EnglishName = "Mixed", ChineseName = "混合工质", AlternativeEnglishName = "Mixed" },
                new Medium { Index = 1, EnglishName = "Air", ChineseName = "空气", AlternativeEnglishName = "Air" },
                new Medium { Index = 2, EnglishName = "H2", ChineseName = "氢气", AlternativeEnglishName = "Hydrogen" },
                new Medium { Index = 3, EnglishName = "O2", ChineseName = "氧气", AlternativeEnglishName = "Oxygen" },
                new Medium { Index = 4, EnglishName = "CO2", ChineseName = "二氧化碳", AlternativeEnglishName = "Carbon Dioxide" },
                new Medium { Index = 5, EnglishName = "CH4", ChineseName = "甲烷", AlternativeEnglishName = "Methane" },
                new Medium { Index = 6, EnglishName = "CO", ChineseName = "一氧化碳", AlternativeEnglishName = "Carbon Monoxide" },
                new Medium { Index = 7, EnglishName = "C2H2", ChineseName = "乙炔", AlternativeEnglishName = "Acetylene" },
                new Medium { Index = 8, EnglishName = "D2", ChineseName = "氘气", AlternativeEnglishName = "Deuterium" },
                new Medium { Index = 9, EnglishName = "C2H6", ChineseName = "乙烷", AlternativeEnglishName = "Ethane" },
                new Medium { Index = 10, EnglishName = "C2H4", ChineseName = "乙烯", AlternativeEnglishName = "Ethylene" },
                new Medium { Index = 11, EnglishName = "He", ChineseName = "氦气", AlternativeEnglishName = "Helium" },
                new Medium { Index = 12, EnglishName = "Ar", ChineseName = "氩气", AlternativeEnglishName = "Argon" },
                new Medium { Index = 13, EnglishName = "Kr", ChineseName = "氪气", AlternativeEnglishName = "Krypton" },
                new Medium { Index = 14, EnglishName = "n-C4H10", ChineseName = "正丁烷", AlternativeEnglishName = "Butane" },
                new Medium { Index = 15, EnglishName = "Ne", ChineseName = "氖气", AlternativeEnglishName = "Neon" },
                new Medium { Index = 16, EnglishName = "N2", ChineseName = "氮气", AlternativeEnglishName = "Nitrogen" },
                new Medium { Index = 17, EnglishName = "N2O", ChineseName = "一氧化二氮", AlternativeEnglishName = "Nitrous Oxide" },
                new Medium { Index = 18, EnglishName = "i-C4H10", ChineseName = "异丁烷", AlternativeEnglishName = "Isobutane" },
                new Medium { Index = 19, EnglishName = "C3H8", ChineseName = "丙烷", AlternativeEnglishName = "Propane" },
                new Medium { Index = 20, EnglishName = "SF6", ChineseName = "六氟化硫", AlternativeEnglishName = "Sulfur Hexafluoride" },
                new Medium { Index = 21, EnglishName = "Xe", ChineseName = "氙气", AlternativeEnglishName = "Xenon" },
                new Medium { Index = 22, EnglishName = "NH3", ChineseName = "氨气", AlternativeEnglishName = "Ammonia" },
                new Medium { Index = 23, EnglishName = "1-Butene", ChineseName = "丁烯", AlternativeEnglishName = "Butene" },
                new Medium { Index = 24, EnglishName = "cis-2-butene", ChineseName = "顺丁烯", AlternativeEnglishName = "Cisbutene" },
                new Medium { Index = 25, EnglishName = "COS", ChineseName = "硫化碳", AlternativeEnglishName = "Carbonyl Sulfide" },
                new Medium { Index = 26, EnglishName = "H2S", ChineseName = "硫化氢", AlternativeEnglishName = "Hydrogen Sulfide" },
                new Medium { Index = 27, EnglishName = "C3H6", ChineseName = "丙烯", AlternativeEnglishName = "Propylene" },
                new Medium { Index = 28, EnglishName = "SiH4", ChineseName = "硅烷", AlternativeEnglishName = "Silane" },
                new Medium { Index = 29, EnglishName = "SO2", ChineseName = "二氧化硫", AlternativeEnglishName = "Sulfur Dioxide" },
                new Medium { Index = 30, EnglishName = "R-11", ChineseName = "R-11", AlternativeEnglishName = "R-11" },
                new Medium { Index = 31, EnglishName = "R-14", ChineseName = "R-14", AlternativeEnglishName = "R-14" },
                new Medium { Index = 32, EnglishName = "R-22", ChineseName = "R-22", AlternativeEnglishName = "R-22" },
                new Medium { Index = 33, EnglishName = "R-23", ChineseName = "R-23", AlternativeEnglishName = "R-23" },
                new Medium { Index = 34, EnglishName = "R-32", ChineseName = "R-32", AlternativeEnglishName = "R-32" },
                new Medium { Index = 35, EnglishName = "R-115", ChineseName = "R-115", AlternativeEnglishName = "R-115" },
                new Medium { Index = 36, EnglishName = "R-116", ChineseName = "R-116", AlternativeEnglishName = "R-116" },
                new Medium { Index = 37, EnglishName = "R-124", ChineseName = "R-124", AlternativeEnglishName = "R-124" },
                new Medium { Index = 38, EnglishName = "R-125", ChineseName = "R-125", AlternativeEnglishName = "R-125" },
                new Medium { Index = 39, EnglishName = "R-134A", ChineseName = "R-134A", AlternativeEnglishName = "R-134A" },
                new Medium { Index = 40, EnglishName = "R-142B", ChineseName = "R-142B", AlternativeEnglishName = "R-142B" },
                new Medium { Index = 41, EnglishName = "R-143A", ChineseName = "R-143A", AlternativeEnglishName = "R-143A" },
                new Medium { Index = 42, EnglishName = "R-152A", ChineseName = "R-152A", AlternativeEnglishName = "R-152A" },
                new Medium { Index = 43, EnglishName = "RC-318", ChineseName = "RC-318", AlternativeEnglishName = "RC-318" },
                new Medium { Index = 44, EnglishName = "R-404A", ChineseName = "R-404A", AlternativeEnglishName = "R-404A" },
                new Medium { Index = 45, EnglishName = "R-407C", ChineseName = "R-407C", AlternativeEnglishName = "R-407C" },
                new Medium { Index = 46, EnglishName = "R-410A", ChineseName = "R-410A", AlternativeEnglishName = "R-410A" },
                new Medium { Index = 47, EnglishName = "R-507A", ChineseName = "R-507A", AlternativeEnglishName = "R-507A" },
                new Medium { Index = 48, EnglishName = "R-1216", ChineseName = "R-1216", AlternativeEnglishName = "R-1216" },
                new Medium { Index = 49, EnglishName = "R-1233ZD", ChineseName = "R-1233ZD", AlternativeEnglishName = "R-1233ZD" },
                new Medium { Index = 50, EnglishName = "NO2", ChineseName = "二氧化氮", AlternativeEnglishName = "Nitrogen Dioxide" },
                new Medium { Index = 51, EnglishName = "NO", ChineseName = "一氧化氮", AlternativeEnglishName = "Nitric Oxide" },
                new Medium { Index = 52, EnglishName = "CH3Cl3Si", ChineseName = "甲基三氯硅烷", AlternativeEnglishName = "Methyltrichlorosilane" },
                new Medium { Index = 53, EnglishName = "BCl3", ChineseName = "三氯化硼", AlternativeEnglishName = "Boron Trichloride" },
                new Medium { Index = 54, EnglishName = "NG", ChineseName = "天然气", AlternativeEnglishName = "Natural Gas" },
                new Medium { Index = 55, EnglishName = "C2H6O", ChineseName = "二甲醚", AlternativeEnglishName = "Dimethyl Ether" },
                new Medium { Index = 56, EnglishName = "iButene", ChineseName = "异丁烯", AlternativeEnglishName = "Isobutene" },
                new Medium { Index = 57, EnglishName = "tButene", ChineseName = "反丁烯", AlternativeEnglishName = "Transbutene" },
                new Medium { Index = 58, EnglishName = "Cl2", ChineseName = "氯气", AlternativeEnglishName = "Chlorine" },
                new Medium { Index = 59, EnglishName = "H2O(g)", ChineseName = "水蒸气", AlternativeEnglishName = "Water Vapor" },
                new Medium { Index = 60, EnglishName = "(CH3)2NH", ChineseName = "二甲胺", AlternativeEnglishName = "Dimethylamine" },
                new Medium { Index = 61, EnglishName = "B2H6", ChineseName = "乙硼烷", AlternativeEnglishName = "Diborane" },
                new Medium { Index = 62, EnglishName = "R452B", ChineseName = "R452B", AlternativeEnglishName = "R452B" },
                new Medium { Index = 63, EnglishName = "R454A", ChineseName = "R454A", AlternativeEnglishName = "R454A" },
                new Medium { Index = 64, EnglishName = "R454B", ChineseName = "R454B", AlternativeEnglishName = "R454B" },
                new Medium { Index = 65, EnglishName = "R454C", ChineseName = "R454C", AlternativeEnglishName = "R454C" },
                new Medium { Index = 66, EnglishName = "R600A", ChineseName = "R600A", AlternativeEnglishName = "R600A" },
                new Medium { Index = 67, EnglishName = "R1234yf", ChineseName = "R1234yf", AlternativeEnglishName = "R1234yf" },
                new Medium { Index = 68, EnglishName = "R1234ze(E)", ChineseName = "R1234ze(E)", AlternativeEnglishName = "R1234ze(E)" },
                new Medium { Index = 69, EnglishName = "HF", ChineseName = "氟化氢", AlternativeEnglishName = "Hydrogen Fluoride" },
                new Medium { Index = 70, EnglishName = "HCl", ChineseName = "氯化氢", AlternativeEnglishName = "Hydrogen Chloride" },
                new Medium { Index = 71, EnglishName = "WF6", ChineseName = "六氟化钨", AlternativeEnglishName = "Tungsten Hexafluoride" },
                new Medium { Index = 72, EnglishName = "C4H6", ChineseName = "1,3丁二烯", AlternativeEnglishName = "1,3-butadiene" },
                new Medium { Index = 73, EnglishName = "C3H10Si", ChineseName = "三甲基硅烷", AlternativeEnglishName = "Trimethylsilane" },
                new Medium { Index = 74, EnglishName = "O3", ChineseName = "臭氧", AlternativeEnglishName = "ozone" },
                new Medium { Index = 75, EnglishName = "SiCl4", ChineseName = "四氯化硅", AlternativeEnglishName = "Tetrachlorosilane" },
                new Medium { Index = 76, EnglishName = "C2F4", ChineseName = "四氟乙烯", AlternativeEnglishName = "Tetrafluoroethylene" },
            };

            // Initialize FilteredMediums excluding the "Mixed" medium
            FilteredMediums = new ObservableCollection<Medium>(Mediums.Where(m => m.Index != 0));
        }

        /// <summary>
        /// Turns a device-reported index into the short English name.
        /// </summary>
        public static string GetMediumName(UInt16 index)
        {
            // The search goes by the Index property, not by list position, so it still works if
            // the list is reordered. The UInt16 argument widens to int for the comparison.
            var medium = Mediums.FirstOrDefault(m => m.Index == index);
            // For example, 16 gives "N2" and 0 gives "Mixed", while 77 or above gives "N/A".
            return medium != null ? medium.EnglishName : "N/A";
        }
    }
}
