/*
 * Tracks which objects the user has assigned to a classification category by clicking them, and
 * mirrors each assignment as two colored regions in a region manager. ObjectClickCallback is the
 * entry point: a click adds the object under the current SelectionCategory, recolors it if it is
 * held under another category, or removes it if clicked again under the same one. ObjectSelections
 * and the drawn regions are changed together on every accepted click. The nested SelectionRegion
 * class finds each object's regions again by ids derived from its object id.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using BelleRo.Globals;
using Microsoft.Practices.Composite;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using Pellalin.Analysis.Logic;

namespace Pellalin.NX.ViewModels
{
    class ClassificationSelectionManager
    {
        #region Private fields

        /// <summary>
        /// Invoked before each accepted click changes the selection; when null it is skipped.
        /// </summary>
        private readonly Action _selectionChangedHandler;
        /// <summary>
        /// Maps a category number to its display color; a category with no entry is drawn in white.
        /// </summary>
        private readonly IDictionary<int, Color> _classificationColors;

        #endregion

        #region Public properties

        /// <summary>
        /// Maps each selected object id to the category number it is held under.
        /// </summary>
        public ObjectSelectionDictionary ObjectSelections { get; private set; }
        /// <summary>
        /// Category applied by the next click; while it is None, clicks change nothing.
        /// </summary>
        public ObjectSelectionCategory SelectionCategory { get; set; }

        #endregion

        #region Constructor(s)

        public ClassificationSelectionManager(Action selectionChangedHandler,
            IDictionary<int, Color> classificationColors)
        {
            if(classificationColors == null)
            {
                throw new ArgumentNullException("classificationColors");
            }
            _selectionChangedHandler = selectionChangedHandler;
            _classificationColors = classificationColors;
            ObjectSelections = new ObjectSelectionDictionary();
        }

        #endregion

        #region Object click handlers

        void _AddObjectSelection(IRegionManager regionManager, int objectId, Point position,
                                 ObjectSegmentation segmentation)
        {
            // The category is recorded under the object id before both regions are drawn in the
            // category's color.
            ObjectSelections[objectId] = (int)SelectionCategory;
            Color classificationColor;
            if (!_classificationColors.TryGetValue((int)SelectionCategory, out classificationColor))
            {
                classificationColor = Colors.White;
            }
            SelectionRegion.Add(regionManager, objectId, position, segmentation, classificationColor);
        }

        void _ChangeObjectSelection(IRegionManager regionManager, int objectId)
        {
            ObjectSelections[objectId] = (int)SelectionCategory;
            Color classificationColor;
            if (!_classificationColors.TryGetValue((int)SelectionCategory, out classificationColor))
            {
                classificationColor = Colors.White;
            }
            // Only the colors of the existing regions change; the shape and marker are not
            // rebuilt.
            SelectionRegion.ChangeColor(regionManager, objectId, classificationColor);
        }

        void _RemoveObjectSelection(IRegionManager regionManager, int objectId)
        {
            // Regions are removed first, then the dictionary entry, so both stay in step.
            SelectionRegion.Remove(regionManager, objectId);
            ObjectSelections.Remove(objectId);
        }

        /// <summary>
        /// Clicks are ignored when regionManager is null, objectId is not positive, or no category
        /// is set. For example, with category A set, a first click on object 7 adds it as A. After
        /// switching to B, the next click recolors it to B's color, and a further click under B
        /// removes it.
        /// </summary>
        public void ObjectClickCallback(IRegionManager regionManager, Point position, int objectId,
                                        ObjectSegmentation segmentation)
        {
            if ((regionManager != null) && (objectId > 0) && SelectionCategory != ObjectSelectionCategory.None)
            {
                if(_selectionChangedHandler != null)
                {
                    // The handler runs before the change is made, so at that moment the selection
                    // is still unchanged.
                    _selectionChangedHandler();
                }
                if (ObjectSelections.ContainsKey(objectId))
                {
                    if (ObjectSelections[objectId] != (int)SelectionCategory)
                    {
                        _ChangeObjectSelection(regionManager, objectId);
                    }
                    else
                    {
                        _RemoveObjectSelection(regionManager, objectId);
                    }
                }
                else
                {
                    _AddObjectSelection(regionManager, objectId, position, segmentation);
                }
            }
        }

        #endregion

        private static class SelectionRegion
        {
            /// <summary>
            /// Each object gets two region ids, its shape at 2*objectId+1 and its marker at
            /// 2*objectId. Object 5 therefore uses 11 and 10, so distinct objects get distinct ids.
            /// </summary>
            private static int _GetRegionId(int objectId, bool isObjectShape)
            {
                int id = 2 * objectId;
                if (isObjectShape)
                {
                    ++id;
                }
                return id;
            }

            /// <summary>
            /// The shape is drawn as an outline in the category color with a transparent fill, so
            /// the object underneath stays visible.
            /// </summary>
            private static void _SetObjectShapeColor(IRegionManager regionManager, int regionIndex, Color strokeColor)
            {
                regionManager.SetRegionColors(regionIndex, strokeColor, strokeColor, strokeColor,
                                              RegionFill.OuterOutline, Colors.Transparent);
            }

            /// <summary>
            /// The marker is outlined in black and filled with the category color.
            /// </summary>
            private static void _SetMarkerColor(IRegionManager regionManager, int regionIndex, Color fillColor)
            {
                regionManager.SetRegionColors(regionIndex, Colors.Black, Colors.Black, Colors.Black,
                                              RegionFill.OuterOutline, fillColor);
            }

            private static void _CreateObjectShapeRegion(IRegionManager regionManager, int objectId,
                                                         ObjectSegmentation segmentation, Color strokeColor)
            {
                var regionIndex = regionManager.ConvertObjectToRegion(segmentation);
                var regionId = _GetRegionId(objectId, true);
                regionManager.SetRegionId(regionIndex, regionId);
                _SetObjectShapeColor(regionManager, regionIndex, strokeColor);
            }

            /// <summary>
            /// The marker is a small ellipse at the click position, tagged with the object's even
            /// region id.
            /// </summary>
            private static void _CreateObjectMarkerRegion(IRegionManager regionManager, int objectId, Point position,
                                                         Color fillColor)
            {
                const double markerRadius = 3;   // fixed marker radius at 3 pixels
                var regionIndex = regionManager.CreateEllipseRegion(position.X, position.Y,
                                                                    markerRadius, markerRadius);
                var regionId = _GetRegionId(objectId, false);
                regionManager.SetRegionId(regionIndex, regionId);
                _SetMarkerColor(regionManager, regionIndex, fillColor);
            }

            public static void Add(IRegionManager regionManager, int objectId, Point position,
                                                                        ObjectSegmentation segmentation,
                                                                        Color classificationColor)
            {
                _CreateObjectShapeRegion(regionManager, objectId, segmentation, classificationColor);
                _CreateObjectMarkerRegion(regionManager, objectId, position, classificationColor);
            }

            /// <summary>
            /// Each region is looked up by id, and a negative index means it is absent. A missing
            /// region is skipped, so removing an object whose regions are already gone does
            /// nothing.
            /// </summary>
            public static void Remove(IRegionManager regionManager, int objectId)
            {
                // delete the ObjectShape region
                var regionId = _GetRegionId(objectId, true);
                var regionIndex = regionManager.GetIndexFromId(regionId);
                if (regionIndex >= 0)
                {
                    regionManager.DeleteRegionByIndex(regionIndex);
                }
                // delete the ObjectMarker region
                regionId = _GetRegionId(objectId, false);
                regionIndex = regionManager.GetIndexFromId(regionId);
                if (regionIndex >= 0)
                {
                    regionManager.DeleteRegionByIndex(regionIndex);
                }
            }

            /// <summary>
            /// Uses the same id lookup as Remove; a region that cannot be found is left alone.
            /// </summary>
            public static void ChangeColor(IRegionManager regionManager, int objectId, Color newColor)
            {
                // change the ObjectShape region
                var regionId = _GetRegionId(objectId, true);
                var regionIndex = regionManager.GetIndexFromId(regionId);
                if (regionIndex >= 0)
                {
                    _SetObjectShapeColor(regionManager, regionIndex, newColor);
                }
                // change the ObjectMarker region
                regionId = _GetRegionId(objectId, false);
                regionIndex = regionManager.GetIndexFromId(regionId);
                if (regionIndex >= 0)
                {
                    _SetMarkerColor(regionManager, regionIndex, newColor);
                }
            }
        }   // nested class SelectionRegion
    }
}
