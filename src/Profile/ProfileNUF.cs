/*
 * Tracks the new-user flow: the current tutorial step and a set of one-off event flags. Advance
 * moves forward one step, fires the change notification and saves the whole player profile. Both
 * load paths end in PerformPostLoadActions, which applies test overrides from config, clamps
 * out-of-range steps to Complete, and moves steps that cannot be resumed to a nearby resumable one
 * before announcing the step. Local storage keeps the step and every flag, while the private user
 * state keeps only the flags, packed into an int; restoring from it always marks the flow
 * complete.
 */
using System.Collections.Generic;
using MelriLor.Core.Storage;

namespace Profile
{
    public class ProfileNUF : ProfileComponent
    {
        public const int PremiumCurrencyGift = 300;
 
        /// <summary>
        /// Steps are compared and incremented as integers, so their order is the order of the flow
        /// and Advance moves to the next value. Start and End are aliases of ChooseMonster and
        /// Complete, and None is passed only as the previous step after a load.
        /// </summary>
        public enum NUFStep : int
        {
            None = -1,
            Start = ChooseMonster,
            ChooseMonster = 0,
            GoToFirstBattle,
            FirstBattle,
            FirstBattleResults,
            GiftPremiumCurrency,
            GiftPremiumCardPack,
            ReceivePremiumCardPack,
            GoToManageMonsterCards,
            ManageMonsterCards,
            LeaveManageMonsterCards,
            GoToSecondBattle,
            SecondBattle,
            SecondBattleResults,
            GiftRegularCardPack,
            ReceiveRegularCardPack,
            InputName,
            GoToManageCityCards,
            ManageCityCards,
            GoToFeeding1,
            GoToFeeding2,
            TeachFeeding,
            Complete,
            End = Complete
        }

        /// <summary>
        /// The numeric values double as bit positions in the private user state and as the numbers
        /// in the "EV{n}" keys. Both loaders walk 0 to Count - 1, so the values must stay
        /// contiguous from zero.
        /// </summary>
        public enum NUFEvent : int
        {
            // Teach tokens
            TeachBattleReport,
            EnablePushNotifications,
            TeachHandSkill,
            TeachEnergy,
            TeachStrength,
            UpsellFacebook,
            TeachTournamentsMultiplayerHub,
            TeachTournamentsMatchmaking
        }

        /// <summary>
        /// Every event gets an entry, so NUFEvents.Count equals the number of enum members, which
        /// the index loops in both loaders rely on.
        /// </summary>
        public ProfileNUF()
        {
            CurrentStep = NUFStep.ChooseMonster;
            ProfileState = new NUFProfileState(this);

            // Initialise all of the events to false.
            NUFEvents = new Dictionary<NUFEvent, bool>();
            foreach (NUFEvent nufEvent in System.Enum.GetValues(typeof(NUFEvent)))
            {
                NUFEvents[nufEvent] = false;
            }
        }

        public event System.Action<NUFStep, NUFStep> OnNUFStepChanged;

        public NUFStep  CurrentStep { get; private set; }
        /// <summary>
        /// True at Complete and for any value above it.
        /// </summary>
        public bool     NUFCompleted { get { return CurrentStep >= NUFStep.Complete; } }

        public Dictionary<NUFEvent, bool>   NUFEvents   { get; private set; }

        /// <summary>
        /// Notified before any external subscriber on every step change.
        /// </summary>
        private NUFProfileState ProfileState { get; set; }

        public override void Save()
        {
            Dictionary<string, Value> dictionary = new Dictionary<string, Value>();
            // The step is stored by its number, so the on-disk meaning depends on the enum order.
            dictionary["CS"] = (int)CurrentStep;

            foreach (KeyValuePair<NUFEvent, bool> nufEvent in NUFEvents)
            {
                dictionary[string.Format("EV{0}", (int)nufEvent.Key)] = nufEvent.Value;
            }

            KeyValueStorage.SetDictionary("NUF", dictionary);
        }

        public override void Load()
        {
            DictionaryValue dictionary;
            if (KeyValueStorage.TryGetKeyValue("NUF", out dictionary))
            {
                this.CurrentStep = (NUFStep)(int)dictionary["CS"];
                for (int i = 0; i < NUFEvents.Count; ++i)
                {
                    // Casts each index back to an event and reads the key "EV{i}", which Save
                    // wrote from the same numeric value.
                    NUFEvents[(NUFEvent)i] = (bool)dictionary[string.Format("EV{0}", i)];
                }
            }

            // Runs even when nothing was stored, so the config overrides and the change
            // notification still apply to the constructor's ChooseMonster.
            PerformPostLoadActions();
        }

        public override object SaveToPrivateUserState()
        {
            int eventsComplete = 0;
            foreach (KeyValuePair<NUFEvent, bool> nufEvent in NUFEvents)
            {
                if (nufEvent.Value == true)
                {
                    // Sets one bit per completed event. For example, TeachHandSkill (2) and
                    // TeachEnergy (3) give 4 | 8 = 12; the & 31 keeps the shift within an int's 32
                    // bits. The current step is not included.
                    eventsComplete |= (1 << ((int)(nufEvent.Key) & 31));
                }
            }
            return eventsComplete;
        }

        public override void LoadFromPrivateUserState(object state)
        {
            // This format stores no step, so the flow is treated as finished.
            this.CurrentStep = NUFStep.Complete;

            // The state arrives boxed as long and must be unboxed as long before it is narrowed to
            // int.
            int events = (int)(long)state;
            for (int i = 0; i < NUFEvents.Count; ++i)
            {
                int key = 1 << i;
                NUFEvents[(NUFEvent)i] = (events & key) == key;
            }

            // Set after the bits are read, so it is true whatever the stored mask says.
            NUFEvents[NUFEvent.UpsellFacebook] = true;

            PerformPostLoadActions();
        }

        public override void UpgradeProfile(int currentVersion, int newVersion)
        {
        }

        private void PerformPostLoadActions()
        {
            // Special cheat code for testing NUF
            if (PlayerSettings.Instance.Config.OverrideNUF)
            {
                CurrentStep = PlayerSettings.Instance.Config.DefaultNUFStep;
            }

            if (PlayerSettings.Instance.Config.OverrideNUFEvents)
            {
                foreach (NUFEvent nufEvent in System.Enum.GetValues(typeof(NUFEvent)))
                {
                    NUFEvents[nufEvent] = PlayerSettings.Instance.Config.DefaultNUFEventState;
                }
            }

            // Any stored or overridden step outside Start..End falls back to Complete.
            if (CurrentStep < NUFStep.Start || CurrentStep > NUFStep.End)
                CurrentStep = NUFStep.Complete;

            // Steps that cannot be resumed mid-way are moved to a step that can be; for example, a
            // profile saved at FirstBattleResults resumes at FirstBattle.
            if (CurrentStep == NUFStep.GoToFirstBattle || CurrentStep == NUFStep.FirstBattleResults)
            {
                CurrentStep = NUFStep.FirstBattle;
            }
            else if (CurrentStep == NUFStep.ManageMonsterCards)
            {
                // Switch to this step so that GoToMMC boxes will load afterwards
                CurrentStep = NUFStep.GoToManageMonsterCards;
            }
            else if (CurrentStep == NUFStep.LeaveManageMonsterCards || CurrentStep == NUFStep.GoToSecondBattle || CurrentStep == NUFStep.SecondBattleResults)
            {
                CurrentStep = NUFStep.SecondBattle;
            }
            else if (CurrentStep == NUFStep.ReceivePremiumCardPack)
            {
                CurrentStep = NUFStep.GoToManageMonsterCards;
            }
            else if (CurrentStep == NUFStep.ReceiveRegularCardPack)
            {
                CurrentStep = NUFStep.InputName;
            }
            else if (CurrentStep == NUFStep.ManageCityCards)
            {
                CurrentStep = NUFStep.GoToManageCityCards;
            }
            else if (CurrentStep == NUFStep.GoToFeeding1 || CurrentStep == NUFStep.TeachFeeding)
            {
                CurrentStep = NUFStep.GoToFeeding2;         // only in case the farm pipeline fails
            }

            // Announced with None as the previous step, so listeners can tell a load from an
            // Advance.
            FireOnNUFStepChanged(NUFStep.None, CurrentStep);
        }

        public void Advance()
        {
            // Does nothing once the flow is at Complete, so repeated calls cannot push the step
            // past the end.
            if (CurrentStep != NUFStep.Complete)
            {
                AnalyticsManager.OnNUFStageCompleted();

                NUFStep oldStep = CurrentStep;
                CurrentStep += 1;

                FireOnNUFStepChanged(oldStep, CurrentStep);

                // Saves the whole player profile, not only this component.
                PlayerProfile.Save();
            }
        }

        private void FireOnNUFStepChanged(NUFStep previous, NUFStep current)
        {
            ProfileState.OnNUFStepChanged();

            // Checked for null because the event has no subscribers until someone attaches one.
            if (OnNUFStepChanged != null)
            {
                OnNUFStepChanged(previous, current);
            }
        }
    }
}
