/*
 * Supplies the built-in Rainbow table, which is built in code instead of being read from a file
 * and is shared as a single cached instance. Generate creates it on the first call and fills its
 * colors from a fixed literal list of 256 entries. Later calls return the same object and so the
 * same list. It has no description or file path, and LookupTables holds it in its own predefined
 * list, apart from the path-keyed file tables.
 */
using System.Collections.Generic;

namespace GALRARIX.ImageUtility.LookupTables
{
    internal class RainbowLookupTable : ILookupTable
    {
        /// <summary>
        /// The name matched, ignoring case, by LookupTableLoader.GetLookupTable.
        /// </summary>
        private const string c_rainbowLut = "Rainbow";
        /// <summary>
        /// Set only after the color list is filled, so a cached instance is always complete.
        /// </summary>
        private static ILookupTable s_RainbowLookupTable;
        private IList<IRgbColor> _colors;

        /// <summary>
        /// Because the constructor is private and the cache is filled once, only one instance is
        /// ever handed out.
        /// </summary>
        public static ILookupTable Generate()
        {
            if (s_RainbowLookupTable != null)
            {
                return s_RainbowLookupTable;
            }
            var rainbowLookup = new RainbowLookupTable();
            rainbowLookup.Initialize();
            s_RainbowLookupTable = rainbowLookup;
            return s_RainbowLookupTable;
        }

        private RainbowLookupTable()
        {
        }

        private void Initialize()
        {
            _colors = GenerateLut();
        }

        /// <summary>
        /// Builds a fresh list, but it runs once for the single cached instance, so every caller
        /// shares that list.
        /// </summary>
        private IList<IRgbColor> GenerateLut()
        {
            // The entry count equals the 256 colors that FromFile demands of file tables, though
            // nothing checks it here.
            return new List<IRgbColor>
                {
                    RgbColor.Generate(0, 0, 0),
                    RgbColor.Generate(0, 0, 5),
                    RgbColor.Generate(0, 0, 10),
                    RgbColor.Generate(0, 1, 15),
                    RgbColor.Generate(0, 1, 20),
                    RgbColor.Generate(0, 1, 25),
                    RgbColor.Generate(1, 1, 30),
                    RgbColor.Generate(1, 1, 35),
                    RgbColor.Generate(1, 2, 40),
                    RgbColor.Generate(1, 2, 45),
                    RgbColor.Generate(1, 2, 50),
                    RgbColor.Generate(1, 2, 55),
                    RgbColor.Generate(1, 2, 60),
                    RgbColor.Generate(1, 3, 65),
                    RgbColor.Generate(1, 3, 70),
                    RgbColor.Generate(2, 3, 75),
                    RgbColor.Generate(2, 3, 80),
                    RgbColor.Generate(2, 3, 85),
                    RgbColor.Generate(2, 4, 90),
                    RgbColor.Generate(2, 4, 95),
                    RgbColor.Generate(2, 4, 100),
                    RgbColor.Generate(2, 4, 105),
                    RgbColor.Generate(2, 4, 110),
                    RgbColor.Generate(2, 5, 115),
                    RgbColor.Generate(2, 5, 120),
                    RgbColor.Generate(3, 5, 125),
                    RgbColor.Generate(3, 5, 129),
                    RgbColor.Generate(3, 5, 134),
                    RgbColor.Generate(3, 6, 139),
                    RgbColor.Generate(3, 6, 144),
                    RgbColor.Generate(3, 6, 149),
                    RgbColor.Generate(3, 6, 154),
                    RgbColor.Generate(3, 6, 159),
                    RgbColor.Generate(3, 7, 164),
                    RgbColor.Generate(3, 7, 169),
                    RgbColor.Generate(4, 7, 174),
                    RgbColor.Generate(4, 7, 179),
                    RgbColor.Generate(4, 7, 184),
                    RgbColor.Generate(4, 8, 189),
                    RgbColor.Generate(4, 8, 194),
                    RgbColor.Generate(4, 8, 199),
                    RgbColor.Generate(4, 8, 204),
                    RgbColor.Generate(4, 8, 209),
                    RgbColor.Generate(4, 9, 214),
                    RgbColor.Generate(4, 9, 219),
                    RgbColor.Generate(4, 9, 224),
                    RgbColor.Generate(5, 9, 229),
                    RgbColor.Generate(5, 9, 234),
                    RgbColor.Generate(5, 10, 239),
                    RgbColor.Generate(5, 10, 244),
                    RgbColor.Generate(5, 10, 249),
                    RgbColor.Generate(5, 15, 244),
                    RgbColor.Generate(5, 20, 239),
                    RgbColor.Generate(5, 24, 235),
                    RgbColor.Generate(5, 29, 230),
                    RgbColor.Generate(5, 34, 225),
                    RgbColor.Generate(6, 39, 220),
                    RgbColor.Generate(6, 44, 215),
                    RgbColor.Generate(6, 48, 211),
                    RgbColor.Generate(6, 53, 206),
                    RgbColor.Generate(6, 58, 201),
                    RgbColor.Generate(6, 63, 196),
                    RgbColor.Generate(6, 68, 191),
                    RgbColor.Generate(6, 72, 187),
                    RgbColor.Generate(6, 77, 182),
                    RgbColor.Generate(6, 82, 177),
                    RgbColor.Generate(7, 87, 172),
                    RgbColor.Generate(7, 92, 167),
                    RgbColor.Generate(7, 96, 163),
                    RgbColor.Generate(7, 101, 158),
                    RgbColor.Generate(7, 106, 153),
                    RgbColor.Generate(7, 111, 148),
                    RgbColor.Generate(7, 116, 143),
                    RgbColor.Generate(7, 120, 139),
                    RgbColor.Generate(7, 125, 134),
                    RgbColor.Generate(7, 129, 129),
                    RgbColor.Generate(8, 134, 125),
                    RgbColor.Generate(8, 139, 120),
                    RgbColor.Generate(8, 143, 116),
                    RgbColor.Generate(8, 148, 111),
                    RgbColor.Generate(8, 153, 106),
                    RgbColor.Generate(8, 158, 101),
                    RgbColor.Generate(8, 163, 96),
                    RgbColor.Generate(8, 167, 92),
                    RgbColor.Generate(8, 172, 87),
                    RgbColor.Generate(8, 177, 82),
                    RgbColor.Generate(9, 182, 77),
                    RgbColor.Generate(9, 187, 72),
                    RgbColor.Generate(9, 191, 68),
                    RgbColor.Generate(9, 196, 63),
                    RgbColor.Generate(9, 201, 58),
                    RgbColor.Generate(9, 206, 53),
                    RgbColor.Generate(9, 211, 48),
                    RgbColor.Generate(9, 215, 44),
                    RgbColor.Generate(9, 220, 39),
                    RgbColor.Generate(9, 225, 34),
                    RgbColor.Generate(10, 230, 29),
                    RgbColor.Generate(10, 235, 24),
                    RgbColor.Generate(10, 239, 20),
                    RgbColor.Generate(10, 244, 15),
                    RgbColor.Generate(10, 249, 10),
                    RgbColor.Generate(12, 247, 10),
                    RgbColor.Generate(15, 244, 10),
                    RgbColor.Generate(17, 242, 10),
                    RgbColor.Generate(20, 239, 10),
                    RgbColor.Generate(22, 237, 10),
                    RgbColor.Generate(24, 235, 10),
                    RgbColor.Generate(27, 232, 10),
                    RgbColor.Generate(29, 230, 10),
                    RgbColor.Generate(32, 227, 10),
                    RgbColor.Generate(34, 225, 10),
                    RgbColor.Generate(36, 223, 10),
                    RgbColor.Generate(39, 220, 10),
                    RgbColor.Generate(41, 218, 10),
                    RgbColor.Generate(44, 215, 10),
                    RgbColor.Generate(46, 213, 10),
                    RgbColor.Generate(48, 211, 10),
                    RgbColor.Generate(51, 208, 10),
                    RgbColor.Generate(53, 206, 10),
                    RgbColor.Generate(56, 203, 10),
                    RgbColor.Generate(58, 201, 10),
                    RgbColor.Generate(60, 199, 10),
                    RgbColor.Generate(63, 196, 10),
                    RgbColor.Generate(65, 194, 10),
                    RgbColor.Generate(68, 191, 10),
                    RgbColor.Generate(70, 189, 10),
                    RgbColor.Generate(72, 187, 10),
                    RgbColor.Generate(75, 184, 10),
                    RgbColor.Generate(77, 182, 10),
                    RgbColor.Generate(77, 182, 10),
                    RgbColor.Generate(80, 179, 10),
                    RgbColor.Generate(82, 177, 10),
                    RgbColor.Generate(84, 175, 10),
                    RgbColor.Generate(87, 172, 10),
                    RgbColor.Generate(89, 170, 10),
                    RgbColor.Generate(92, 167, 10),
                    RgbColor.Generate(94, 165, 10),
                    RgbColor.Generate(96, 163, 10),
                    RgbColor.Generate(99, 160, 10),
                    RgbColor.Generate(101, 158, 10),
                    RgbColor.Generate(104, 155, 10),
                    RgbColor.Generate(106, 153, 10),
                    RgbColor.Generate(108, 151, 10),
                    RgbColor.Generate(111, 148, 10),
                    RgbColor.Generate(113, 146, 10),
                    RgbColor.Generate(116, 143, 10),
                    RgbColor.Generate(118, 141, 10),
                    RgbColor.Generate(120, 139, 10),
                    RgbColor.Generate(123, 136, 10),
                    RgbColor.Generate(125, 134, 10),
                    RgbColor.Generate(128, 131, 10),
                    RgbColor.Generate(129, 129, 10),
                    RgbColor.Generate(131, 128, 10),
                    RgbColor.Generate(134, 125, 10),
                    RgbColor.Generate(136, 123, 10),
                    RgbColor.Generate(139, 120, 10),
                    RgbColor.Generate(141, 118, 10),
                    RgbColor.Generate(143, 116, 10),
                    RgbColor.Generate(146, 113, 10),
                    RgbColor.Generate(148, 111, 10),
                    RgbColor.Generate(151, 108, 10),
                    RgbColor.Generate(153, 106, 10),
                    RgbColor.Generate(155, 104, 10),
                    RgbColor.Generate(158, 101, 10),
                    RgbColor.Generate(160, 99, 10),
                    RgbColor.Generate(163, 96, 10),
                    RgbColor.Generate(165, 94, 10),
                    RgbColor.Generate(167, 92, 10),
                    RgbColor.Generate(170, 89, 10),
                    RgbColor.Generate(172, 87, 10),
                    RgbColor.Generate(175, 84, 10),
                    RgbColor.Generate(177, 82, 10),
                    RgbColor.Generate(179, 80, 10),
                    RgbColor.Generate(182, 77, 10),
                    RgbColor.Generate(184, 75, 10),
                    RgbColor.Generate(187, 72, 10),
                    RgbColor.Generate(189, 70, 10),
                    RgbColor.Generate(191, 68, 10),
                    RgbColor.Generate(194, 65, 10),
                    RgbColor.Generate(196, 63, 10),
                    RgbColor.Generate(199, 60, 10),
                    RgbColor.Generate(201, 58, 10),
                    RgbColor.Generate(203, 56, 10),
                    RgbColor.Generate(206, 53, 10),
                    RgbColor.Generate(208, 51, 10),
                    RgbColor.Generate(211, 48, 10),
                    RgbColor.Generate(213, 46, 10),
                    RgbColor.Generate(215, 44, 10),
                    RgbColor.Generate(218, 41, 10),
                    RgbColor.Generate(220, 39, 10),
                    RgbColor.Generate(223, 36, 10),
                    RgbColor.Generate(225, 34, 10),
                    RgbColor.Generate(227, 32, 10),
                    RgbColor.Generate(230, 29, 10),
                    RgbColor.Generate(232, 27, 10),
                    RgbColor.Generate(235, 24, 10),
                    RgbColor.Generate(237, 22, 10),
                    RgbColor.Generate(239, 20, 10),
                    RgbColor.Generate(242, 17, 10),
                    RgbColor.Generate(244, 15, 10),
                    RgbColor.Generate(247, 12, 10),
                    RgbColor.Generate(249, 10, 10),
                    RgbColor.Generate(247, 10, 13),
                    RgbColor.Generate(245, 10, 15),
                    RgbColor.Generate(244, 10, 18),
                    RgbColor.Generate(242, 10, 20),
                    RgbColor.Generate(240, 10, 23),
                    RgbColor.Generate(238, 10, 25),
                    RgbColor.Generate(236, 10, 28),
                    RgbColor.Generate(234, 10, 30),
                    RgbColor.Generate(233, 10, 33),
                    RgbColor.Generate(231, 10, 35),
                    RgbColor.Generate(229, 10, 38),
                    RgbColor.Generate(227, 10, 41),
                    RgbColor.Generate(225, 10, 43),
                    RgbColor.Generate(224, 10, 46),
                    RgbColor.Generate(222, 10, 48),
                    RgbColor.Generate(220, 10, 51),
                    RgbColor.Generate(218, 10, 53),
                    RgbColor.Generate(216, 10, 56),
                    RgbColor.Generate(214, 10, 58),
                    RgbColor.Generate(213, 10, 61),
                    RgbColor.Generate(211, 10, 63),
                    RgbColor.Generate(209, 10, 66),
                    RgbColor.Generate(207, 10, 69),
                    RgbColor.Generate(205, 10, 71),
                    RgbColor.Generate(204, 10, 74),
                    RgbColor.Generate(202, 10, 76),
                    RgbColor.Generate(200, 10, 79),
                    RgbColor.Generate(198, 10, 81),
                    RgbColor.Generate(196, 10, 84),
                    RgbColor.Generate(194, 10, 86),
                    RgbColor.Generate(193, 16, 89),
                    RgbColor.Generate(191, 21, 91),
                    RgbColor.Generate(189, 27, 94),
                    RgbColor.Generate(187, 32, 97),
                    RgbColor.Generate(185, 38, 99),
                    RgbColor.Generate(184, 44, 102),
                    RgbColor.Generate(182, 49, 104),
                    RgbColor.Generate(180, 55, 107),
                    RgbColor.Generate(178, 60, 109),
                    RgbColor.Generate(176, 66, 112),
                    RgbColor.Generate(174, 72, 114),
                    RgbColor.Generate(173, 77, 117),
                    RgbColor.Generate(171, 83, 119),
                    RgbColor.Generate(169, 88, 122),
                    RgbColor.Generate(167, 94, 125),
                    RgbColor.Generate(165, 100, 127),
                    RgbColor.Generate(164, 105, 129),
                    RgbColor.Generate(162, 111, 131),
                    RgbColor.Generate(160, 116, 134),
                    RgbColor.Generate(158, 122, 136),
                    RgbColor.Generate(156, 128, 139),
                    RgbColor.Generate(154, 132, 141),
                    RgbColor.Generate(153, 138, 144),
                    RgbColor.Generate(151, 143, 146)
                };
        }

        public string Name
        {
            get { return c_rainbowLut; }
        }

        public string Description
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// An empty path marks a table with no backing file; it is never used as a dictionary key.
        /// </summary>
        public string FileLocation
        {
            get { return string.Empty; }
        }
        
        public IList<IRgbColor> GetColorList()
        {
            // The cached list itself is returned, so a change made through it alters the table for
            // every caller.
            return _colors;
        }
    }
}
