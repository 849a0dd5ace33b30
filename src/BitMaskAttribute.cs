using UnityEngine;

/*
   A custom attribute to turn an int into a mask field without having to edit the editor script.
   
   Modify the variable declaration as such:
		[BitMask] 
		public ClassName maskField;
   */
   public class BitMaskAttribute : PropertyAttribute
   {
   		/// <summary>
   		/// Marker only; it carries no data.
   		/// </summary>
   		public BitMaskAttribute() {}
   }
