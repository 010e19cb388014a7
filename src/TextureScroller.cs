/*
 * Scrolls the renderer's main texture offset every frame at a tenth of the set rates, so a rate of
 * 0.5 moves that axis by 0.05 per second.
 */
using UnityEngine;

public class TextureScroller : MonoBehaviour
{
		private float _xOffset;
		private float _yOffset;

		public float horScrolling = 0.5f;
		public float vertScrolling = 0.5f;

		void Start ()
		{
		}

		void Update ()
		{
				_xOffset += (Time.deltaTime * horScrolling) / 10.0f;
				_yOffset += (Time.deltaTime * vertScrolling) / 10.0f;

				renderer.material.mainTextureOffset = new Vector2 (_xOffset, _yOffset);
		}
}
