/*
 * Shows the LTEManager's inbox banner message in Container, or shows NoSaleGap instead when there
 * is none. On enable it either hides the banner and starts a refresh, or fills the banner at once.
 * It listens to OnLTEMessagesChanged only while enabled.
 */
using UnityEngine;
using Data;
using Inbox;


/// <summary>
/// SalesBannerPopulator takes the inbox banner message and populates it
/// in its UISalesBanner.
/// </summary>
public class SalesBannerPopulator : MonoBehaviour 
{
	public GameObject Container;
	public GameObject NoSaleGap;
	public UISalesBanner SalesBanner;

	#region MonoBehaviour methods
	public void OnEnable()
	{		
        if (PersistentObjectComponent<PCubedMessageReceiver>.Instance.ShouldRefreshMessages())
        {            
            Container.SetActive(false);
            PersistentObjectComponent<PCubedMessageReceiver>.Instance.RefreshMessages();            
        }
        else
        {
            OnMessageChanged();
        }

        LTEManager.OnLTEMessagesChanged += OnMessageChanged;
	}
	public void OnDisable()
	{
        LTEManager.OnLTEMessagesChanged -= OnMessageChanged;
	}
	#endregion

	#region Private methods
	private void OnMessageChanged()
	{
		GameMessage bannerMessage = PersistentObjectComponent<LTEManager>.Instance.InboxBannerMessage;

		// Container and NoSaleGap are always toggled opposite each other, so exactly one of them
		// is shown.
		if( null != bannerMessage )
		{
			Container.SetActive(true);
			NoSaleGap.SetActive(false);
			SalesBanner.Populate(bannerMessage);
		}
		else
		{
			Container.SetActive(false);
            NoSaleGap.SetActive(true);
		}
	}
	#endregion
}
