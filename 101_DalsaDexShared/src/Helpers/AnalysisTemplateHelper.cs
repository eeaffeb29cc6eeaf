/*
 * Extension method that writes the edits held in an AnalysisTemplateChanges onto an
 * AnalysisTemplateRep in place, in three passes: changed values, changed selections and target
 * channels. Every change is matched to model elements by Id, and a change whose Id matches nothing
 * is skipped without error. A null model returns at once, but a null changes argument throws
 * NullReferenceException on its first member access.
 */
using DalsaDex.Shared.Models.Analysis;
using System.Linq;

namespace DalsaDex.Shared.Helpers
{
    public static class AnalysisTemplateHelper
    {
        public static void ApplyAnalysisTemplateChanges(this AnalysisTemplateRep model, AnalysisTemplateChanges changes)
        {
            if (model == null)
            {
                return;
            }

            // Apply changes in value
            if (changes.ChangedValues != null)
            {
                // CellSegmentation is copied only when ChangedValues is non-null, even if that
                // list is empty.
                model.CellSegmentation = changes.CellSegmentation;
                // Each changed value updates at most one element. The search order is the model's
                // own items, then for each target its items, then for each of that target's
                // objects its items followed by its shape's Intensity, Min and Max; the first Id
                // match wins.
                foreach (var cv in changes.ChangedValues)
                {
                    if (model.Items != null)
                    {
                        var item = model.Items.FirstOrDefault(it => it.Id == cv.Id);
                        if (item != null)
                        {
                            item.ValueCurrent = cv.Value;
                            continue;
                        }
                    }

                    if (model.Targets == null)
                    {
                        continue;
                    }

                    // A break inside the objects loop leaves only that loop, so done is set there
                    // and checked at the top of the next target iteration to stop the target scan
                    // too.
                    var done = false;
                    foreach (var t in model.Targets)
                    {
                        if (done)
                        {
                            break;
                        }
                        if (t.Items != null)
                        {
                            var item = t.Items.FirstOrDefault(it => it.Id == cv.Id);
                            if (item != null)
                            {
                                item.ValueCurrent = cv.Value;
                                // A match in the target's own items leaves the target loop
                                // directly, so done need not be set.
                                break;
                            }
                        }
                        if (t.Objects != null)
                        {
                            foreach (var o in t.Objects)
                            {
                                var item = o.Items.FirstOrDefault(it => it.Id == cv.Id);
                                if (item != null)
                                {
                                    item.ValueCurrent = cv.Value;
                                    done = true;
                                    break;
                                }

                                // An object's shape parameters are tried only after its items fail
                                // to match, and before the next object is searched.
                                if (o.Shape != null)
                                {
                                    if (o.Shape.Intensity != null && o.Shape.Intensity.Id == cv.Id)
                                    {
                                        o.Shape.Intensity.ValueCurrent = cv.Value;
                                        done = true;
                                        break;
                                    }

                                    if (o.Shape.Min != null && o.Shape.Min.Id == cv.Id)
                                    {
                                        o.Shape.Min.ValueCurrent = cv.Value;
                                        done = true;
                                        break;
                                    }

                                    if (o.Shape.Max != null && o.Shape.Max.Id == cv.Id)
                                    {
                                        o.Shape.Max.ValueCurrent = cv.Value;
                                        done = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Apply changes in selection
            if (changes.ChangedSelections != null)
            {
                // Unlike values, a selection is applied to the first matching cell measurement and
                // also to the first matching summary measurement, so one Id can update both.
                foreach (var cs in changes.ChangedSelections)
                {
                    // For cell measurements
                    if (model.CellMeasurements != null)
                    {
                        var cm = model.CellMeasurements.FirstOrDefault(c => c.Id == cs.Id);
                        if (cm != null)
                        {
                            cm.SelectedCurrent = cs.Value;
                        }
                    }

                    // For summary measurements
                    if (model.SummaryMeasurements != null)
                    {
                        var sm = model.SummaryMeasurements.FirstOrDefault(s => s.Id == cs.Id);
                        if (sm != null)
                        {
                            sm.SelectedCurrent = cs.Value;
                        }
                    }

                }
            }

            // Apply changes in target 
            if (model.Targets != null && changes.Targets != null)
            {
                foreach (var ct in changes.Targets)
                {
                    // Only the first model target with the Id gets the new channel.
                    var t = model.Targets.FirstOrDefault(mt => mt.Id == ct.Id);
                    if (t != null)
                    {
                        t.ChannelCurrent = ct.Channel;   
                    }
                }
            }

        }
    }
}
