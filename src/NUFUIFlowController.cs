using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs step definitions on step changes and screen entry and exit. Keeps GloballyDisabledButtons
/// locked until the tutorial is completed.
/// </summary>
public class NUFUIFlowController : NUFFlowController {
   #region Static

   #region Public Properties

   #endregion

   #region Public Methods

   #endregion

   #region Private Methods

   #endregion

   #endregion

   #region Instance

   #region Public Properties

   public Transform CurrentScreen { get; set; }

   public NUFStepDefinition[] Definitions;
   public Button[] GloballyDisabledButtons;
   public bool ShouldCheckGloballyDisabledButtons = true;

   #endregion

   #region Public Methods

   #endregion

   #region Private Methods

   private void Awake() {
      // Unsubscribed in OnDestroy, so a destroyed controller never receives step changes.
      Profile.PlayerProfile.NUF.OnNUFStepChanged += this.Advance;
      this.CheckGloballyDisabledButtons();
   }

   private void OnDestroy() {
      Profile.PlayerProfile.NUF.OnNUFStepChanged -= this.Advance;
   }

   public void OnEnterMainMenu() {
      // Replays the current step as if coming from None. Unless a definition exists for None,
      // triggers are set fresh rather than carried over.
      this.Advance(Profile.ProfileNUF.NUFStep.None, Profile.PlayerProfile.NUF.CurrentStep);
   }

   private void Advance(Profile.ProfileNUF.NUFStep previousStep, Profile.ProfileNUF.NUFStep currentStep) {
      this.Advance(previousStep, currentStep, null);
   }

   public override void Advance(Profile.ProfileNUF.NUFStep previousStep, Profile.ProfileNUF.NUFStep currentStep, GameObject caller) {
      NUFStepDefinition previous = this.GetDefinition(previousStep);
      NUFStepDefinition current = this.GetDefinition(currentStep);

      // The previous step's triggers are passed on only when the two steps have different
      // definitions; passing a definition its own triggers would clear the persistent ones.
      if(previous != null && current != null && current != previous) {
         // Always set triggers that persist between screens.
         current.SetTriggers(this, previous.Triggers);
      } else if(current != null) {
         current.SetTriggers(this, null);
      }

      if(current != null) {
         current.Advance(this, caller);
      }
      this.CheckGloballyDisabledButtons();

      // Deactivate all visible pointy fingers on completion.
      if(currentStep == Profile.ProfileNUF.NUFStep.Complete) {
         foreach(NUFStepDefinition def in this.Definitions) {
            def.ForceDeactivate(this);
         }
      }
   }

   public void OnEnterScreen() {
      NUFStepDefinition definition = this.GetDefinition(Profile.PlayerProfile.NUF.CurrentStep);
      if(definition != null) {
         // Screens tend to have one or more entry points and one
         // or more exit points. Since each step corresponds to an
         // entry or an exit, some screens might be triggered multiple
         // times while other ones might not be triggered at all.
         foreach(NUFStepDefinition step in this.Definitions) {
            // Every definition on the same screen is notified, but isLastStep is true only for the
            // current step's definition.
            if(step.Screen == definition.Screen) {
               bool isLastStep = (definition == step);
               step.OnEnterScreen(this, isLastStep);
            }
         }
      }
      this.CheckGloballyDisabledButtons();
   }

   public void OnExitScreen() {
      NUFStepDefinition definition = this.GetDefinition(Profile.PlayerProfile.NUF.CurrentStep);
      if(definition != null) {
         // Unlike entry, exit notifies every definition, whatever its screen.
         foreach(NUFStepDefinition step in this.Definitions) {
            bool isLastStep = (definition == step);
            step.OnExitScreen(this, isLastStep);
         }
      }
      this.CheckGloballyDisabledButtons();
   }

   /// <summary>
   /// Returns the first match, or null when there is none. Complete always yields null.
   /// </summary>
   private NUFStepDefinition GetDefinition(Profile.ProfileNUF.NUFStep step) {
      if(step != Profile.ProfileNUF.NUFStep.Complete) {
         foreach(NUFStepDefinition def in this.Definitions) {
            if(def.NUFStep == step) {
               return def;
            }
         }
      }
      return null;
   }

   private void CheckGloballyDisabledButtons() {
      if(this.GloballyDisabledButtons != null && this.ShouldCheckGloballyDisabledButtons) {
         foreach(Button button in this.GloballyDisabledButtons) {
            // Buttons are interactable only once the tutorial is completed. With the flag off they
            // keep whatever state they have.
            button.interactable = Profile.PlayerProfile.NUF.NUFCompleted;
         }
      }
   }
   #endregion
   #endregion
}
