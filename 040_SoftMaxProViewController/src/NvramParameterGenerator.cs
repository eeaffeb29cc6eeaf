/*
 * Finds the note section whose formulas supply NVRAM parameter values and returns those values
 * keyed by formula name. Formula names come from the read controller, and a note section qualifies
 * only when it contains every one of them. The search walks documents, then their experiments,
 * then their note sections, ranking candidates by FindFormulasResult. It stops early on an
 * experiment or note section with the expected name, and otherwise keeps the first highest-scoring
 * match.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using DocumentModelWrapper;

namespace SoftMaxPro.ViewController
{
    public class FindFormulasResult
    {
        public bool FormulasFound { get; set; }

        public bool NoteSectionNameMatched { get; set; }

        public bool ExperimentNameMatched { get; set; }

        /// <summary>
        /// Sum of all three weights: 1 for formulas found, 2 for a matching note section name, and
        /// 4 for a matching experiment name.
        /// </summary>
        public static int MaximumScore 
        {
            get { return 1 + 2 + 4; }
        }

        public int Score
        {
            get
            {
                // Name flags count only when formulas were found. For example, found plus a
                // matching note name gives 1 + 2 = 3, while a matching experiment name without
                // formulas gives 0.
                if (FormulasFound)
                {
                    return 1 + (NoteSectionNameMatched ? 2 : 0) + (ExperimentNameMatched ? 4 : 0);
                }
                
                return 0;
            }
        }
    }

    public sealed class NvramParameterGenerator
    {
        private const string NvramExperimentName = "SpectraTestFL1";
        private const string NvramNoteSectionName = "Data Point Diagnostics";

        private NvramParameterGenerator(){}

        /// <summary>
        /// Checks only the selected document. With no selected document the answer is false.
        /// </summary>
        public static bool IsFormulasExist(IDocumentController documentController)
        {
            var formulas = documentController.ReadController.GetFormulas();
            if (documentController.SelectedDocument != null)
            {
                if (IsFormulasExist(documentController.SelectedDocument, formulas))
                {
                    return true;
                }
            }

            return false;
        }

        public static bool IsFormulasExist(IDocument document, string[] formulas)
        {
            foreach (ExperimentSection experimentSection in document.ExperimentList)
            {
                if (IsFormulasExist(experimentSection, formulas))
                {
                    return true;
                }
            }

            return false;
        }

        public static bool IsFormulasExist(IExperimentSection experimentSection, string[] formulas)
        {
            foreach (var section in experimentSection.SectionList)
            {
                var noteSection = section as NoteSection;
                if (noteSection != null)
                {
                    if (IsFormulasExist(noteSection, formulas))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// True only when every formula name exists in the section. A null array gives false, and
        /// an empty one gives true.
        /// </summary>
        public static bool IsFormulasExist(SummaryContainerSection noteSection, string[] formulas)
        {
            if (formulas == null) return false;
            foreach (var formula in formulas)
            {
                if (!noteSection.IsFormulaNameExistInModel(formula))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Walks every open document. A perfect score of 7 ends the search at once; otherwise a
        /// later document replaces the kept one only with a strictly higher score, so ties keep the
        /// earlier document. Returns null when no document has a note section containing all
        /// formulas.
        /// </summary>
        public static Dictionary<string, string> GetFormulaValues(DocumentController documentController)
        {
            var formulas = documentController.ReadController.GetFormulas();

            // Get the experiment/note section that matches the most conditions.
            FindFormulasResult bestScore = new FindFormulasResult();
            Collection<string> bestSolution = null;
            foreach (Document document in documentController.Documents.Values)
            {
                FindFormulasResult score;
                var result = GetFormulaValues(document, formulas, out score);
                if (result != null)
                {
                    if (score.Score == FindFormulasResult.MaximumScore)
                    {
                        bestSolution = result;
                        break;
                    }
                    
                    if (score.Score > bestScore.Score)
                    {
                        bestScore = score;
                        bestSolution = result;
                    }
                }
            }

            if (bestSolution == null) return null;
            
            var d = new Dictionary<string, string>();
            // Values are parallel to the formulas array by index. A repeated formula name keeps
            // its first value and null values are left out, so the dictionary may hold fewer
            // entries than there are formulas.
            for (var i = 0; i < formulas.Length; i++)
            {
                if (!d.ContainsKey(formulas[i]) && bestSolution[i] != null)
                    d.Add(formulas[i], bestSolution[i]);
            }
            return d;
        }

        public static Collection<string> GetFormulaValues(IDocument document, string[] formulas, out FindFormulasResult bestResult)
        {
            bestResult = new FindFormulasResult();
            FindFormulasResult result;
            Collection<string> bestResultCollection = null;
            foreach (ExperimentSection experimentSection in document.ExperimentList)
            {
                var resultCollection = GetFormulaValues(experimentSection, formulas, out result);
                if (resultCollection != null)
                {
                    // An experiment named SpectraTestFL1 (case-insensitive) that yields values is
                    // returned immediately with ExperimentNameMatched set. It scores 5 or 7 and
                    // wins even over an earlier experiment that scored 3.
                    if (experimentSection.Name.Equals(NvramExperimentName, StringComparison.OrdinalIgnoreCase))
                    {
                        result.ExperimentNameMatched = true;
                        bestResult = result;
                        return resultCollection;
                    }

                    // The comparison is strictly greater, so of two experiments with equal scores
                    // the first one stays.
                    if (result.Score > bestResult.Score)
                    {
                        bestResult = result;
                        bestResultCollection = resultCollection;
                    }
                }
            }

            return bestResultCollection;
        }

        public static Collection<string> GetFormulaValues(IExperimentSection experimentSection, string[] formulas, out FindFormulasResult result)
        {
            result = new FindFormulasResult();
            Collection<string> firstResult = null;

            foreach (var section in experimentSection.SectionList)
            {
                // Only NoteSection entries are examined; other section types are skipped.
                var noteSection = section as NoteSection;
                if (noteSection != null)
                {
                    var thisResult = GetFormulaValues(noteSection, formulas);
                    if (thisResult != null)
                    {
                        result.FormulasFound = true;
                        // A section named Data Point Diagnostics (case-insensitive) ends the
                        // search with a score of 3. Otherwise the first qualifying section is kept
                        // and the score stays 1.
                        if (noteSection.Name.Equals(NvramNoteSectionName, StringComparison.OrdinalIgnoreCase))
                        {
                            result.NoteSectionNameMatched = true;
                            return thisResult;
                        }

                        if (firstResult == null)
                            firstResult = thisResult;
                    }
                }
            }

            return firstResult;
        }

        /// <summary>
        /// Returns null unless the section holds all formulas. Otherwise it returns one value per
        /// formula in array order, which GetFormulaValues(DocumentController) relies on when
        /// pairing values with names.
        /// </summary>
        public static Collection<string> GetFormulaValues(SummaryContainerSection noteSection, string[] formulas)
        {
            if (!IsFormulasExist(noteSection, formulas)) return null;

            var formulaValues = new Collection<string>();
            foreach (var formula in formulas)
            {
                NamedFormula formulaResult = noteSection.GetFormulaResult(formula);
                formulaValues.Add(formulaResult.GetValue());
            }

            return formulaValues;
        }
    }
}
