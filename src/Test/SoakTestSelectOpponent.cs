/*
 * Picks a random opponent from the matchmaking list as a soak-test step. SelectOpponentTest
 * subscribes to the populator's OnPopulated event right away if the layout object exists.
 * Otherwise Update polls for it each frame. The handler unsubscribes, attacks a random entry and
 * advances the runner's current test.
 */
using UnityEngine;

namespace Test
{
	public class SoakTestSelectOpponent : MonoBehaviour
	{	
		private string MatchesParent = "UIRoot/Canvas/Scenes/Matchmaking/Screen/Layout";
		
		private bool m_searchForPopulator;
		private MatchMakingPopulator m_populator;
		
		public void SelectOpponentTest()
		{
			// GameObject.Find matches only active objects, so this fails while the matchmaking
			// screen is hidden. Update then keeps looking.
			GameObject results = GameObject.Find(MatchesParent);
			if (results != null)
			{
				m_populator = results.GetComponent<MatchMakingPopulator>();
				m_populator.OnPopulated += OnMatchesPopulated;
			}
			else
			{
				m_searchForPopulator = true;
			}
		}
		
		private void OnMatchesPopulated(System.Collections.Generic.List<UIMatchMakingEntry> matches)
		{
			// Unsubscribing makes the handler fire once per SelectOpponentTest call.
			m_populator.OnPopulated -= OnMatchesPopulated;
			m_populator = null;
			
			// The int overload of Random.Range excludes its maximum, so with 5 matches the index
			// is between 0 and 4.
			int index = UnityEngine.Random.Range(0, matches.Count);
			matches[index].AttackOpponent();
			
			SoakTestRunner.Instance.AdvanceCurrentTest();
		}
		
		void Update()
		{
			if (!m_searchForPopulator)
				return;
			
			if (m_searchForPopulator && m_populator == null)
			{
				GameObject results = GameObject.Find(MatchesParent);
				if (results != null)
				{
					m_populator = results.GetComponent<MatchMakingPopulator>();
					m_populator.OnPopulated += OnMatchesPopulated;
					m_searchForPopulator = false;
				}
			}
		}
	}
}
