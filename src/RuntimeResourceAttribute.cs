/*
 * PropertyAttribute with no data, marking fields such as ResourceAsyncLoader.ResourcePath.
 */
using UnityEngine;

   public class RuntimeResourceAttribute : PropertyAttribute
   {
   		public RuntimeResourceAttribute() {}
   }
