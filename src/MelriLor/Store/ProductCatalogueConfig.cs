/*
 * Makes itself the store catalogue's downloader and fills that catalogue from remote config. The
 * PCubedManager on the same object drives this: on each of its ready-state changes the handler
 * fetches the remote config service. When UpdateRemoteConfigs is set, the Download coroutine first
 * requests the latest config, waiting frame by frame and retrying after failures. It then reads
 * the catalogue's JSON entry and passes the parsed result to the catalogue's Load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using MelriLor.Core;
using MelriLor.PCubed;
using MelriLor.PCubed.Services;

namespace MelriLor.Store
{
	[RequireComponent(typeof(PCubedManager))]
	public class ProductCatalogueConfig : Singleton<ProductCatalogueConfig>, IProductCatalogueDownloader
	{
		private PCubedManager m_pcubed;
		private RemoteConfigService m_remoteConfigService;

		public static string ProductCatalogueResourceName = "ProductCatalogue";
		public bool UpdateRemoteConfigs = true;

		void Start()
		{
			m_pcubed = GetComponent<PCubedManager>();

			// The handler ignores the ready flag; the downloader is assigned only if the service
			// was found and the store's catalogue exists.
			m_pcubed.ReadyStateChanged += delegate(PCubedManager pcubed, bool ready)
			{
				m_remoteConfigService = m_pcubed.GetService<RemoteConfigService>();

				if (m_remoteConfigService != null && StoreManager.Instance.Catalogue != null)
				{
					StoreManager.Instance.Catalogue.Downloader = this;
				}
			};
		}

		public IEnumerator Download()
		{
			if (UpdateRemoteConfigs)
			{
				bool updateCatalogue = true;
				bool forceUpdateConfigs = false;

				// The request is forced when the cached config did not come from the server or
				// lacks the catalogue resource.
				if (!m_remoteConfigService.ConfigLoadedFromServer)
				{
					forceUpdateConfigs = true;
				}
				else
				{
					RemoteConfigResource catalogueResource = m_remoteConfigService.GetResource(ProductCatalogueResourceName);

					if (catalogueResource == null)
					{
						forceUpdateConfigs = true;
					}
				}

				if (updateCatalogue)
				{
					bool requestSuccessful = false;

					// Leaves the loop only on a successful request, waiting 60 seconds after each
					// failure, so the catalogue is loaded only after the config was fetched.
					while (!requestSuccessful)
					{
						AsyncPCubedOperation<bool> result = m_remoteConfigService.RequestLatestConfig(forceUpdateConfigs);

						while (!result.IsComplete)
						{
							yield return null;
						}

						requestSuccessful = result.IsSuccessful;

						if (!requestSuccessful)
						{
							yield return new WaitForSeconds(60);
						}
					}
				}
			}

			LoadCatalogueFromResource();
		}

		private void LoadCatalogueFromResource()
		{
			// Stays null when the resource, its "catalogue" value or the parsed object is missing,
			// or when the JSON root is not an object; Load then receives null.
			Dictionary<string, object> catalogue = null;

			RemoteConfigResource resource = m_remoteConfigService.GetResource(ProductCatalogueResourceName);

			if (resource != null)
			{
				string json = resource.GetResourceValue("catalogue", string.Empty);

				if (!string.IsNullOrEmpty(json))
				{
					var obj = MelriLor.Core.JSON.Deserialise(json);

					if (obj != null)
					{
						catalogue = obj as Dictionary<string, object>;
					}
				}
			}

			StoreManager.Instance.Catalogue.Load(catalogue);
		}
	}
}
