/*
 * Keeps an ordered, user-editable list of acquisition actions and, during acquisition, runs those
 * triggered at a given plane and trigger step. Commands add, remove and reorder actions. Their
 * modifiability, and that of each action's parameters, hangs on a private enable state access that
 * is modifiable only while IsActionUsed is available and true. Both that enable state and
 * IsActionUsed also depend on SnapStateAccess. Each action's parameters are wired to the enable
 * state when the action is added or loaded. They are unwired when it is removed, before a reload
 * and at Shutdown, so the two helper lists must name the same parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Parameters.Windows;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Globals;

namespace BelleRo.Acquisition
{
   [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
   public class ProtocolActionsSetting : ParameterSuite
   {
      /// <summary>
      /// Identifier of the actions collection parameter on this suite.
      /// </summary>
      private const String AcquisitionActionsCollectionID = "AcquisitionCollection";
      private const String EnableStateAccessID = "EnableStateAccess";

      public CollectionParameter<AcquisitionAction> ActionsCollection { get; private set; }
      public IsUsed IsActionUsed { get; private set; }
      public CommandParameter AddAction { get; private set; }
      public CommandParameter MoveUp { get; private set; }
      public CommandParameter MoveDown { get; private set; }
      public CommandParameter RemoveAction { get; private set; }
      private StateAccessParameter _EnableStateAccess   { get; set; }
      public StateAccessParameter SnapStateAccess { get; private set; }

      /// <summary>
      /// Forwards to IsActionUsed.IsSeriesPermitted, which the constructor sets to true.
      /// </summary>
      public bool IsActionsPermitted
      {
         get { return IsActionUsed.IsSeriesPermitted;}
         set { IsActionUsed.IsSeriesPermitted = value;
               IsActionUsed.IsSeriesPermitted = value;
             }
      }

      public ProtocolActionsSetting () : base("ProtocolActionsSetting")
      {
         ActionsCollection = CollectionParameter<AcquisitionAction>.Create(this, AcquisitionActionsCollectionID, string.Empty, string.Empty);
         IsActionUsed      = new IsUsed(this, UserStrings.IsActionUsedDisplayName, UserStrings.IsActionUsedDescription)
                             {IsSeriesPermitted = true};
         // Each command handler receives the targeted action as its argument; AddAction ignores
         // it.
         AddAction    = CommandParameter.Create(null, "AddAction",      UserStrings.AcquisitionAddActionDisplayName,
                                                  UserStrings.AcquisitionAddActionDescription, _AddAction);
         MoveUp       = CommandParameter.Create(null, "MoveUp",         UserStrings.AcquisitionMoveUpActionDisplayName,
                                                  UserStrings.AcquisitionMoveUpActionDescription, _MoveUp);
         MoveDown     = CommandParameter.Create(null, "MoveDown",       UserStrings.AcquisitionMoveDownActionDisplayName,
                                                  UserStrings.AcquisitionMoveDownActionDescription, _MoveDown);
         RemoveAction = CommandParameter.Create(null, "RemoveAction",   UserStrings.AcquisitionRemoveActionDisplayName,
                                                  UserStrings.AcquisitionRemoveActionDescription, _RemoveAction);
         _EnableStateAccess = StateAccessParameter.Create(this, EnableStateAccessID);
         SnapStateAccess    = StateAccessParameter.Create(this, "SnapStateAccessID", Facets.Invisible);
         // Chain of modifiability: SnapStateAccess gates the enable state and IsActionUsed, and
         // the enable state gates the four commands below.
         _EnableStateAccess.AddModifiableDependencyOn(SnapStateAccess);
         IsActionUsed.AddModifiableDependencyOn(SnapStateAccess);
         AddAction.AddModifiableDependencyOn(_EnableStateAccess);
         MoveUp.AddModifiableDependencyOn(_EnableStateAccess);
         MoveDown.AddModifiableDependencyOn(_EnableStateAccess);
         RemoveAction.AddModifiableDependencyOn(_EnableStateAccess);

         // The handler runs on IsActionUsed changes and is also called once here, so the enable
         // state matches the default values from the start.
         _EnableStateAccess.AddDependencyOn(IsActionUsed, _HandleIsActionUsedChanged);
         _HandleIsActionUsedChanged(Facets.Value);
      }

      private void _HandleIsActionUsedChanged(Facets facets)
      {
         // Only Value and Available changes matter. Example: IsActionUsed available but false
         // leaves the enable state not modifiable, which also locks the commands and all action
         // parameters.
         if (facets == Facets.Value || facets == Facets.Available)
         {
            _EnableStateAccess.SetIsModifiable(IsActionUsed.GetIsAvailable() && IsActionUsed.GetValue());
         }
      }

      private void _RemoveAction(object obj)
      {
         // Arguments that are not actions are ignored.
         var action = obj as AcquisitionAction;
         if (action != null)
         {
            // Dependencies are dropped before removal, so the removed action no longer follows the
            // enable state.
            _RemoveActionParametersDependencies(action);
            ActionsCollection.Remove(action);
         }
      }

      private void _MoveDown(object obj)
      {
         var action = obj as AcquisitionAction;
         if (action != null)
         {
            int index = ActionsCollection.IndexOf(action);
            // With 3 actions, index 0 moves to 1 and index 1 to 2, while index 2 (already last)
            // and -1 (not in the list) stay put.
            if (index < ActionsCollection.Count - 1 && index >= 0)
            {
               ActionsCollection.Move(index, index + 1);
            }
         }
      }

      private void _MoveUp(object obj)
      {
         var action = obj as AcquisitionAction;
         if (action != null)
         {
            int index = ActionsCollection.IndexOf(action);
            // Index 0 (already first) and -1 (not found) are not moved; with 3 actions, index 2
            // moves to 1.
            if (index <= ActionsCollection.Count - 1 && index > 0)
            {
               ActionsCollection.Move(index, index - 1);
            }
         }
      }


      private void _AddAction(object obj)
      {
         var action = new AcquisitionAction();
         // The new action is wired to the enable state before it joins the collection.
         _InitializeActionParametersDependencies(action);
         ActionsCollection.Add(action);
      }

      /// <summary>
      /// Hook that PerformActions calls before running any action, and only while actions are in
      /// use.
      /// </summary>
      internal Action<PlaneLocation, AcquisitionActionTriggerStep> AcquisitionPerformActionCallbackForTestUsage { get; set; }
      public void PerformActions(PlaneLocation plane, AcquisitionActionTriggerStep triggerStep)
      {
         if (IsActionUsed.GetIsAvailable() && IsActionUsed.GetValue())
         {
            if (AcquisitionPerformActionCallbackForTestUsage != null)
            {
               AcquisitionPerformActionCallbackForTestUsage(plane, triggerStep);
            }
            // Actions run in collection order, so MoveUp and MoveDown change the order in which
            // they run.
            foreach (AcquisitionAction action in ActionsCollection.Where(action => action.IsTriggeredAt(triggerStep, plane)))
            {
               action.RunAction();
            }
         }
      }

      internal bool AreAnyActionsTriggeredAt(PlaneLocation plane, AcquisitionActionTriggerStep triggerStep)
      {
         // Same gate as PerformActions; while actions are off, nothing counts as triggered.
         if (IsActionUsed.GetIsAvailable() && IsActionUsed.GetValue())
         {
            return ActionsCollection.Any(action => action.IsTriggeredAt(triggerStep, plane));
         }
         return false;
      }

      private void _InitializeActionParametersDependencies(AcquisitionAction action)
      {
         action.ActionType.AddModifiableDependencyOn(_EnableStateAccess);
         action.ChannelStep.AddModifiableDependencyOn(_EnableStateAccess);
         action.InitialTimeStep.AddModifiableDependencyOn(_EnableStateAccess);
         action.StageStep.AddModifiableDependencyOn(_EnableStateAccess);
         action.TimeInterval.AddModifiableDependencyOn(_EnableStateAccess);
         action.TimeFrequency.AddModifiableDependencyOn(_EnableStateAccess);
         action.TriggerStep.AddModifiableDependencyOn(_EnableStateAccess);
         action.TriggerType.AddModifiableDependencyOn(_EnableStateAccess);
         action.ZStep.AddModifiableDependencyOn(_EnableStateAccess);
         action.IsChannelConditionUsed.AddModifiableDependencyOn(_EnableStateAccess);
         action.IsStageConditionUsed.AddModifiableDependencyOn(_EnableStateAccess);
         action.IsTimeConditionUsed.AddModifiableDependencyOn(_EnableStateAccess);
         action.IsZConditionUsed.AddModifiableDependencyOn(_EnableStateAccess);
      }

      private void _RemoveActionParametersDependencies(AcquisitionAction action)
      {
         // Clears every dependency of each parameter, not only the enable state one, and must
         // cover the same parameters as the initializer.
         action.ActionType.ClearAllDependencies();
         action.ChannelStep.ClearAllDependencies();
         action.InitialTimeStep.ClearAllDependencies();
         action.StageStep.ClearAllDependencies();
         action.TimeInterval.ClearAllDependencies();
         action.TimeFrequency.ClearAllDependencies();
         action.TriggerStep.ClearAllDependencies();
         action.TriggerType.ClearAllDependencies();
         action.ZStep.ClearAllDependencies();
         action.IsZConditionUsed.ClearAllDependencies();
         action.IsTimeConditionUsed.ClearAllDependencies();
         action.IsStageConditionUsed.ClearAllDependencies();
         action.IsChannelConditionUsed.ClearAllDependencies();
      }

      public override void FromXml(XElement xmlElement)
      {
         // Actions being replaced are detached first, then the base load fills the emptied
         // collection.
         foreach (AcquisitionAction action in ActionsCollection)
         {
            _RemoveActionParametersDependencies(action);
         }
         ActionsCollection.Clear();
         base.FromXml(xmlElement);
         foreach (AcquisitionAction action in ActionsCollection)
         {
            // Loaded actions are new objects, so they need the same wiring that _AddAction gives.
            _InitializeActionParametersDependencies(action);
         }
         // Recomputes the enable state from the loaded IsActionUsed value.
         _HandleIsActionUsedChanged(Facets.Value);
      }

      /// <summary>
      /// Drops dependencies of the commands, the state accesses, IsActionUsed and every action, but
      /// leaves the collection's contents in place.
      /// </summary>
      public void Shutdown()
      {
         AddAction.ClearAllDependencies();
         MoveUp.ClearAllDependencies();
         MoveDown.ClearAllDependencies();
         RemoveAction.ClearAllDependencies();
         SnapStateAccess.ClearAllDependencies();
         IsActionUsed.ClearAllDependencies();
         _EnableStateAccess.ClearAllDependencies();
         foreach (AcquisitionAction action in ActionsCollection)
         {
            _RemoveActionParametersDependencies(action);
         }
      }
   }
}
