/*
 * Drives a tutorial popup. Populate shows the section that matches the chosen direction and fills
 * its text, button and layout. Show and Hide record visibility and fire the enter or exit trigger
 * on the Animator of the object tagged UIRoot. Text and Options must be set before Populate, and
 * the Custom direction leaves everything unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class NUFPopup : MonoBehaviour {
   #region Types

   [System.Serializable]
   public class PopupOptions {
      public PopupDirection Direction;
      public string Button;
      public float VerticalOffset;
   
      public bool HasButton {
         get {
            return !string.IsNullOrEmpty(this.Button);
         }
      }
   }

   [System.Serializable]
   public class PopupSection {
      public GameObject Container;
      public GameObject Button;
      public Text ButtonText;
      public Text InfoText;
   }

   public enum PopupDirection {
      Left,
      Right,
      PCGift,
      ElementalChart,
      Custom
   }

   #endregion

   #region Public Properties

   public string Text { get; set; }
   public PopupOptions Options { get; set; }
   /// <summary>
   /// Set only by Show and Hide, so it reflects the last of those calls rather than the progress of
   /// the animation.
   /// </summary>
   public bool Visible { get; private set; }

   public PopupSection Left;
   public PopupSection PCGift;
   public PopupSection ElementalChart;

   public RectTransform Darkenator;
   public RectTransform MainTransform;

   public string OnEnterTrigger;
   public string OnExitTrigger;

   #endregion

   #region Private Properties

   private bool PendingVisible { get; set; }

   #endregion

   #region Public Methods

   /// <summary>
   /// When no object carries the UIRoot tag, only Visible changes.
   /// </summary>
   public void Show() {
      this.Visible = true;
      GameObject uiRoot = GameObject.FindGameObjectWithTag("UIRoot");
      if(uiRoot != null) {
         Animator animator = uiRoot.GetComponent<Animator>();
         animator.SetTrigger(this.OnEnterTrigger);
      }
   }

   public void Populate() {
      // Custom direction? There for testing purposes.
      if(this.Options.Direction != PopupDirection.Custom) {
         // Left and Right both map to the Left section, so its container is active for either
         // direction; the other two sections each follow their own direction.
         this.Left.Container.SetActive(this.GetSection(this.Options.Direction) == this.Left);
         this.PCGift.Container.SetActive(this.Options.Direction == PopupDirection.PCGift);
         this.ElementalChart.Container.SetActive(this.Options.Direction == PopupDirection.ElementalChart);

         // The popup has one side section, so Right shows in the Left one.
         PopupSection section = this.GetSection(this.Options.Direction);
         section.InfoText.SetText(this.Text);

         bool hasButton = !string.IsNullOrEmpty(this.Options.Button);
         section.ButtonText.SetText(this.Options.Button);
         section.Button.SetActive(hasButton);

         // A popup with a button darkens the background and lets its section take input. A popup
         // without one lets clicks pass through to what lies beneath.
         this.Darkenator.gameObject.SetActive(hasButton);
         //make grids and other panels not receive raycasts, so we don't have a popup without a button
         var canvasGroup = section.Container.GetComponent<CanvasGroup>();
         canvasGroup.blocksRaycasts = hasButton;
         canvasGroup.interactable = hasButton;

         this.MainTransform.anchoredPosition = this.MainTransform.anchoredPosition.SetY(this.Options.VerticalOffset);
      }
   }

   public void Hide() {
      this.Visible = false;
      GameObject uiRoot = GameObject.FindGameObjectWithTag("UIRoot");
      if(uiRoot != null) {
         Animator animator = uiRoot.GetComponent<Animator>();
         animator.SetTrigger(this.OnExitTrigger);
      }
   }

   /// <summary>
   /// Returns null only for Custom, which Populate never passes here.
   /// </summary>
   private PopupSection GetSection(PopupDirection direction) {
      switch(direction) {
         case PopupDirection.Left:
         case PopupDirection.Right: return this.Left;
         case PopupDirection.PCGift: return this.PCGift;
         case PopupDirection.ElementalChart: return this.ElementalChart;
      }

      return null;
   }
   #endregion
}
