/*
 * Builds a fixed palette of 48 opaque colors, mixing named WPF colors with explicit FromArgb
 * values, and exposes it as an observable collection that WPF list controls can bind to. The
 * palette is filled once in the constructor, in display order. Later Add or Remove calls raise
 * collection-change notifications like any ObservableCollection.
 */
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    /// <summary>
    /// Deriving from ObservableCollection&lt;Color&gt; lets bound items controls see additions,
    /// removals and moves; the base class neither rejects duplicate colors nor limits the count.
    /// </summary>
    public class BasicColorsListCollection : ObservableCollection<Color>
    {
        /// <summary>
        /// Entries are added in a fixed sequence, so each index is the same for every new instance:
        /// Salmon, (250, 128, 114), is index 0 and White is index 47. Each FromArgb call passes
        /// alpha 255, and every named color used is also fully opaque.
        /// </summary>
        public BasicColorsListCollection()
        {
            // Main palette
            this.Add(Colors.Salmon);
            this.Add(Color.FromArgb(255, 255, 255, 128));                   // (255, 255, 255, 128)
            this.Add(Color.FromArgb(255, 128, 255, 128));                   // (255, 128, 255, 128)
            this.Add(Color.FromArgb(255, 0, 255, 128));                     // (255,   0, 255, 128)
            this.Add(Colors.Aquamarine);                                    // (255, 127, 255, 212)
            this.Add(Colors.DodgerBlue);                                    // (255,  30, 144, 255)
            this.Add(Colors.HotPink);                                       // (255, 255, 105, 180)
            this.Add(Colors.Violet);                                        // (255, 238, 130, 238)
            this.Add(Colors.Red);                                           // (255, 255,   0,   0)
            this.Add(Colors.Yellow);                                        // (255, 255, 255,   0)
            this.Add(Color.FromArgb(255, 128, 255, 0));                     // (255, 128, 255,   0)
            this.Add(Color.FromArgb(255, 0, 255, 64));                      // (255,   0, 255,  64)
            this.Add(Colors.Aqua);                                          // (255, 0,   255, 255)
            this.Add(Color.FromArgb(255, 0, 128, 192));                     // (255, 0,   128, 192)
            this.Add(Color.FromArgb(255, 128, 128, 192));                   // (255, 128, 128, 192)
            this.Add(Colors.Fuchsia);                                       // (255, 255, 0,   255)
            this.Add(Color.FromArgb(255, 128, 64, 64));                     // (255, 128, 64,  64)
            this.Add(Colors.Coral);                                         // (255, 255, 127, 80)
            // Lime is (255, 0, 255, 0), full-intensity green, unlike Green further down at (255,
            // 0, 128, 0).
            this.Add(Colors.Lime);
            this.Add(Colors.Teal);                                          // (255, 0,   128, 128)
            this.Add(Color.FromArgb(255, 0, 64, 128));                      // (255, 0,   64,  128
            this.Add(Color.FromArgb(255, 128, 128, 255));                   // (255, 128, 128, 255)
            this.Add(Colors.DarkRed);                                       // (255, 139, 0,   0)
            this.Add(Colors.DeepPink);                                      // (255, 255, 20,  147)
            this.Add(Colors.Maroon);                                        // (255, 128, 0,   0)
            // Orange is (255, 255, 165, 0).
            this.Add(Colors.Orange);
            this.Add(Colors.Green);                                         // (255, 0,   128, 0)
            this.Add(Color.FromArgb(255, 0, 128, 64));                      // (255, 0,   128, 64)
            // Blue is (255, 0, 0, 255), the brightest of the blues listed after it.
            this.Add(Colors.Blue);
            this.Add(Colors.DarkBlue);                                      // (255, 0,   0,   139)
            this.Add(Colors.DarkMagenta);                                   // (255, 139, 0,   139)
            this.Add(Colors.DarkOrchid);                                    // (255, 153, 50,  204)
            // A very dark red, about half of Maroon's red channel (62 versus 128).
            this.Add(Color.FromArgb(255, 62, 0, 0));                        // (255, 62, 0,  0)     
            this.Add(Colors.Sienna);                                        // (255, 160, 82, 45)
            this.Add(Color.FromArgb(255, 0, 64, 0));                        // (255, 0, 64, 0)
            this.Add(Color.FromArgb(255, 0, 64, 64));                       // (255, 0, 64, 64)
            this.Add(Colors.Navy);                                          // (255, 0, 0, 128)
            this.Add(Color.FromArgb(255, 0, 0, 64));                        // (255, 0, 0,  64)
            this.Add(Color.FromArgb(255, 64, 0, 64));                       // (255, 64, 0, 64)
            this.Add(Color.FromArgb(255, 64, 0, 128));                      // (255, 64, 0, 128)
            this.Add(Colors.Black);                                         // (255, 0, 0, 0)
            this.Add(Colors.Olive);                                         // (255, 128, 128, 0)
            // DarkGoldenrod is (255, 184, 134, 11).
            this.Add(Colors.DarkGoldenrod);
            // Gray, LightGray and White give the neutral steps after Black: 128, 211 and 255 on
            // every color channel.
            this.Add(Colors.Gray);                                          // (255, 128, 128, 128)
            this.Add(Colors.SeaGreen);                                      // (255, 46, 139, 87)
            this.Add(Colors.LightGray);                                     // (255, 211, 211, 211)
            this.Add(Color.FromArgb(255, 64, 0, 64));                       // (255, 64, 0, 64)
            this.Add(Colors.White);                                         // (255, 255, 255, 255)
        }
    }
}
