/*
 * Describes a named, coloured group of plate wells, together with the frozen brushes that paint
 * its wells selected and unselected. Groups come only from GetGroup, which keeps them in a static
 * list so that a repeated name and colour returns the stored instance. Equals and GetHashCode
 * compare just the name and the unselected colour. That is enough because the border and text
 * colours are fixed by the constructor, and the selected colour and fill brushes are rebuilt from
 * the unselected colour by its setter.
 */
using System.Collections.Generic;
using System.Windows.Media;
using GALRARIX.Utilities;

namespace GALRARIX.PlateControl
{
    public class PlateControlGroup
    {
        /// <summary>
        /// Every group handed out by GetGroup. A group is added only when no equal one is found, so
        /// the list holds at most one group per name and unselected colour.
        /// </summary>
        private static IList<PlateControlGroup> mUniqueGroups = new List<PlateControlGroup>();

        private Color? mUnselectedColor;
        private Color mUnselectedBorderColor;
        private Color mSelectedBorderColor;

        /// <summary>
        /// Private, so GetGroup is the only way to obtain a group. Assigning Transparent here
        /// already builds both fill brushes: an alpha of 0 yields a black selected colour.
        /// </summary>
        private PlateControlGroup()
        {
            UnselectedColor = Colors.Transparent;
            UnselectedBorderColor = Colors.Black;

            // Intentionally contrasts with the selected color (which is based on the unselected color).
            SelectedBorderColor = Colors.Gray;

            // Intentional defaults.
            SelectedColor = Colors.Black;
            TextColor = Colors.White;
            TextBackgroundColor = Color.FromArgb(127, 128, 128, 128);
        }

        public string Name { get; set; }

        public Color? UnselectedColor
        {
            get { return mUnselectedColor; }
            set
            {
                // Brushes are rebuilt only when the value actually differs. Assigning an equal
                // colour, or null over null, keeps the existing brushes.
                if (mUnselectedColor != value
                    || mUnselectedColor != null && !mUnselectedColor.Equals(value))
                {
                    mUnselectedColor = value;

                    if (mUnselectedColor != null)
                    {
                        // Intentionally darken the selected color when the color is supplied.
                        SelectedColor = mUnselectedColor.Value.A == 0
                            ? Colors.Black
                            : ColorUtilities.Darken(mUnselectedColor.Value);

                        SelectedBrush = new SolidColorBrush(SelectedColor.Value);
                        // A frozen brush can no longer be modified and can be used from any
                        // thread, so every well of the group can share it.
                        SelectedBrush.Freeze();

                        UnselectedBrush = new SolidColorBrush(mUnselectedColor.Value);
                        UnselectedBrush.Freeze();
                    }
                    else
                    {
                        // Intentionally default selected color to black when not supplied.
                        SelectedColor = null;

                        // With no unselected colour, wells fill transparent and select as black,
                        // while SelectedColor itself is null.
                        SelectedBrush = new SolidColorBrush(Colors.Black);
                        SelectedBrush.Freeze();

                        UnselectedBrush = new SolidColorBrush(Colors.Transparent);
                        UnselectedBrush.Freeze();
                    }
                }
            }
        }

        /// <summary>
        /// Private setter.  Use UnselectedColor property to set this value.
        /// </summary>
        public Color? SelectedColor { get; private set; }

        public Color UnselectedBorderColor
        {
            get { return mUnselectedBorderColor; }
            private set
            {
                // The brush is rebuilt only on change. The constructor's Black differs from the
                // field's default Color, so the brush exists from construction on.
                if (mUnselectedBorderColor != value)
                {
                    mUnselectedBorderColor = value;

                    UnselectedBorderBrush = new SolidColorBrush(mUnselectedBorderColor);
                    UnselectedBorderBrush.Freeze();
                }
            }
        }

        public Color SelectedBorderColor
        {
            get { return mSelectedBorderColor; }
            private set
            {
                if (mSelectedBorderColor != value)
                {
                    mSelectedBorderColor = value;

                    SelectedBorderBrush = new SolidColorBrush(mSelectedBorderColor);
                    SelectedBorderBrush.Freeze();
                }
            }
        }

        public Brush UnselectedBrush { get; private set; }
        public Brush SelectedBrush { get; private set; }
        public Brush UnselectedBorderBrush { get; private set; }
        public Brush SelectedBorderBrush { get; private set; }

        public Color TextColor { get; private set; }
        public Color TextBackgroundColor { get; private set; }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // Exact type test, so an instance of a derived type never equals a group.
            if (obj.GetType() != typeof(PlateControlGroup))
            {
                return false;
            }
            return Equals((PlateControlGroup)obj);
        }

        public bool Equals(PlateControlGroup other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // Only the unselected colour and the name count. The static object.Equals calls accept
            // a null colour or a null name on either side.
            return Equals(other.mUnselectedColor, mUnselectedColor) && Equals(other.Name, Name);
        }

        public override int GetHashCode()
        {
            // Combines the same two values that Equals compares, so equal groups hash alike.
            return mUnselectedColor.GetHashCode() * 397 ^ Name.GetHashCode();
        }

        public static PlateControlGroup GetGroup(string groupName, Color groupColor)
        {
            // A candidate group is built first because IndexOf needs a full group to compare, and
            // it matches through the Equals override. If an equal group already exists, the
            // candidate is dropped and the stored instance is returned. Two calls with the same
            // name and colour therefore get the same object.
            PlateControlGroup desiredGroup = new PlateControlGroup { Name = groupName, UnselectedColor = groupColor };
            int i = mUniqueGroups.IndexOf(desiredGroup);
            if (i != -1)
            {
                return mUniqueGroups[i];
            }
            mUniqueGroups.Add(desiredGroup);
            return desiredGroup;
        }
    }
}
