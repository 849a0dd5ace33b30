/*
 * Builds solid-colour textures. CreateColourTexture fills every pixel with one colour, uploads it
 * and sets repeat wrapping, and the other helpers call it for fixed 1x1 grey, blue and light
 * colours.
 */
using UnityEngine;

using MelriLor.Core;

namespace MelriLor.TechArt
{
	public class UIHelpers
	{
		public static Texture2D CreateColourTexture( Color colour, int width = 1, int height = 1 )
		{
			Texture2D tex = new Texture2D( width, height );
			
			Color[] colours = new Color[ width * height ];
			
			for( int colourIndex=0; colourIndex < width*height; colourIndex++ )
			{
				colours[colourIndex] = colour;
			}
			
			tex.SetPixels(colours);
			// Uploads the pixels set above; without it the texture would not show the new colour.
			tex.Apply();
			tex.wrapMode = TextureWrapMode.Repeat;
			
			return tex;
		}
		
		public static Texture2D CreateGreyTexture()
		{
			return CreateColourTexture( new Color( 0.25f, 0.25f, 0.25f, 1.0f ), 1, 1 );
		}

		public static Texture2D CreateBlueTexture()
		{
			return CreateColourTexture( new Color( 0.25f, 0.30f, 0.70f, 1.0f ), 1, 1 );
		}

		public static Texture2D CreateLightTexture()
		{
			return CreateColourTexture( new Color( 0.95f, 0.95f, 0.95f, 1.0f ), 1, 1 );
		}
	}
}
