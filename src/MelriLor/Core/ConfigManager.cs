/*
 * Lazily builds one shared instance whose asset is loaded from Resources, or created empty when
 * none loads, and keeps configs in that asset's list for lookup by type.
 */
using UnityEngine;

namespace MelriLor.Core
{	
	public class ConfigManager
	{	
		public const string ASSET_NAME = "ConfigManagerData";
		public const string ASSET_NAME_WITH_PATH = "Assets/Resources/" + ASSET_NAME + ".Asset" ; 
		
		
		
		protected static ConfigManager s_instance;
		
		public static ConfigManager Instance
		{
			get
			{
				if ( s_instance == null )
				{
					s_instance = new ConfigManager();
				}
				return s_instance;
			}
		}
		
		private ConfigManagerAsset m_myAsset; 
		public ConfigManagerAsset MyAsset
		{
			get { return m_myAsset; }
		}


		public ConfigManager ()
		{
			m_myAsset = Resources.Load(ASSET_NAME) as ConfigManagerAsset; 
            // Falling back to a new instance means MyAsset is never null after construction.
            if (m_myAsset == null)
			{
				m_myAsset = ScriptableObject.CreateInstance<ConfigManagerAsset>(); 
			}
		}
		
		public void Clear()
		{
			m_myAsset.AllConfigs.Clear(); 
		}

		/// <summary>
		/// Returns the first match in list order, including subclasses of T, or null when none
		/// matches.
		/// </summary>
		public T GetConfig<T>() where T : GenericConfigBase
		{
			foreach ( GenericConfigBase aConfig in m_myAsset.AllConfigs )
			{
				if ( aConfig is T )
				{
					return aConfig as T; 
				}		
			}
			return null; 
		}

        public void AddConfig(GenericConfigBase NewConfig)
        {
            m_myAsset.AllConfigs.Add(NewConfig);
        }
		
	}
}
