/*
 * Image whose mesh is rebuilt as a grid of quads so that horizontal bands show different sprites.
 * After the base mesh is built, the distinct vertex rows and columns are collected, extra rows are
 * cut at each part's fillAmount height, and every band is mapped onto the first part whose fill
 * height reaches the band's top, by shifting UVs by that part's offset from the main sprite.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Sprites;

namespace UnityEngine.UI
{
	public class ComplexImage : Image
	{
		[Serializable]
		public struct SpritePart
		{
			public Sprite sprite;
			[Range(0.0f, 1.0f)]
			public float fillAmount;
			public Vector2 uvOffset;
		}

		public List<SpritePart> sprites = new List<SpritePart>();

		private List<float> yUvs = new List<float>();
		private List<float> xUvs = new List<float>();
		private List<float> xPositions = new List<float>();
		private List<float> yPositions = new List<float>();

		protected override void OnPopulateMesh(VertexHelper toFill)
		{
			base.OnPopulateMesh(toFill);
			// The main sprite is kept as a zero-fill part at index 0; Contains uses struct
			// equality, so only a part equal in sprite, fill and offset counts as present.
			SpritePart spritePart = new SpritePart { sprite = sprite, fillAmount = 0.0f, uvOffset = Vector2.zero };
			if (!sprites.Contains(spritePart))
				sprites.Insert(0, spritePart);
			for (int i = 0; i < sprites.Count; i++)
			{
				var part = sprites[i];
				var outerUVOrigin = DataUtility.GetOuterUV(sprite);
				var outerUVPart = DataUtility.GetOuterUV(part.sprite);
				// The offset is the main sprite's outer UV minimum minus the part's: main at (0.5,
				// 0) and part at (0, 0.25) give (0.5, -0.25), so a UV v of 0.1 later becomes 0.35
				// inside the part.
				part.uvOffset = new Vector2(outerUVOrigin.x - outerUVPart.x, outerUVOrigin.y - outerUVPart.y);
				sprites[i] = part;
			}

			//Prepar verticesx
			List<UIVertex> currentVertices = new List<UIVertex>();
			toFill.GetUIVertexStream(currentVertices);

			if (currentVertices.Count == 0)
				return;

			Vector2 min = rectTransform.rect.min;
			Vector2 max = rectTransform.rect.max;
			float width = rectTransform.rect.width;
			float height = rectTransform.rect.height;
			yUvs.Clear();
			xUvs.Clear();
			xPositions.Clear();
			yPositions.Clear();
			// Collects the distinct UV and position coordinates by exact float equality; each
			// distinct row or column becomes a grid line.
			for (int i = 0; i < currentVertices.Count; i++)
			{
				var vertex = currentVertices[i];
				if (!yUvs.Contains(vertex.uv0.y))
					yUvs.Add(vertex.uv0.y);
				if (!xUvs.Contains(vertex.uv0.x))
					xUvs.Add(vertex.uv0.x);
				if (!xPositions.Contains(vertex.position.x))
					xPositions.Add(vertex.position.x);
				if (!yPositions.Contains(vertex.position.y))
					yPositions.Add(vertex.position.y);
			}
			toFill.Clear();

			for (int i = 0; i < sprites.Count; i++)
			{
				var sprite = sprites[i];

				// A part's fill height in local space: height 100, min.y -50 and fillAmount 0.4
				// give y = -10.
				var y = height * sprite.fillAmount + min.y;

				if (!yPositions.Contains(y))
				{

					for(int j = 0; j < yPositions.Count - 1; j++)
					{
						var y1 = yPositions[j];
						var y2 = yPositions[j + 1];
						if (y > y1 && y < y2)
						{
							var uv0 = yUvs[j];
							var uv1 = yUvs[j + 1];
							
							// Linear interpolation of the V coordinate: between rows -50 (uv 0)
							// and 50 (uv 1), y = -10 gives 0.4.
							var newUV = (uv1 - uv0) * (y - y1) / (y2 - y1) + uv0;
							if (!yUvs.Contains(newUV))
							{
								yUvs.Add(newUV);
								yPositions.Add(y);
							}
							break;
						}
					}
				}
			}

			// Positions and UVs are sorted separately, so rows stay paired by index only because V
			// rises with height.
			yUvs.Sort();
			xUvs.Sort();
			xPositions.Sort();
			yPositions.Sort();


			var previousSprite = sprites[0];
			// Falls back to the base part when sprites holds no other entry.
			var uvSprite = sprites.Count > 1 ? sprites[1] : sprites[0];

			for (int j = 0; j < yPositions.Count - 1; j++)
			{
				var y1 = yPositions[j];
				var uv0 = yUvs[j];

				var y2 = yPositions[j + 1];
				var uv1 = yUvs[j + 1];

				int index = 1;
				SpritePart tempSprite;
				// Picks the first part from index 1 whose fill height reaches this band's top;
				// with fills 0.3 and 1.0 over a height of 100 from 0, the band 0–30 uses the first
				// and 30–100 the second. When none reaches it, the previous band's choice carries
				// over.
				for (; index < sprites.Count; index++)
				{
					tempSprite = sprites[index];
					var height2 = tempSprite.fillAmount * height + min.y;
					if (y2 <= height2)
					{
						uvSprite = tempSprite;
						break;
					}
				}

				var v0 = uv0 - uvSprite.uvOffset.y;
				var v1 = uv1 - uvSprite.uvOffset.y;

				for (int k = 0; k < xPositions.Count - 1; k++)
				{
					float x1 = xPositions[k];
					float u0 = xUvs[k];

					float x2 = xPositions[k + 1];
					float u1 = xUvs[k + 1];

					var x = u0 - uvSprite.uvOffset.x;
					var y = u1 - uvSprite.uvOffset.x;

					UIVertex[] newVertices = CreateSegment(new Vector2(x1, y1), new Vector2(x2, y2), new Vector2(x, v0), new Vector2(y, v1), Color.white, Color.white);
					toFill.AddUIVertexQuad(newVertices);
				}

				previousSprite = uvSprite;
			}
		}

		/// <summary>
		/// Builds one quad in the order bottom-left, top-left, top-right, bottom-right, giving the
		/// bottom edge startColor and the top edge endColor, in the vertex order AddUIVertexQuad
		/// takes.
		/// </summary>
		protected UIVertex[] CreateSegment(Vector2 startPosition, Vector2 endPosition, Vector2 startUV, Vector2 endUV, Color32 startColor, Color32 endColor)
		{
			var newVertices = new UIVertex[4];
			newVertices[0] = new UIVertex()
			{
				uv0 = new Vector2(startUV.x, startUV.y),
				color = startColor,
				position = new Vector2(startPosition.x, startPosition.y )
			};

			newVertices[1] = new UIVertex()
			{
				uv0 = new Vector2(startUV.x, endUV.y),
				color = endColor,
				position = new Vector2(startPosition.x, endPosition.y)
			};

			newVertices[2] = new UIVertex()
			{
				uv0 = new Vector2(endUV.x, endUV.y),
				color = endColor,
				position = new Vector2(endPosition.x, endPosition.y)
			};
			newVertices[3] = new UIVertex()
			{
				uv0 = new Vector2(endUV.x, startUV.y),
				color = startColor,
				position = new Vector2(endPosition.x, startPosition.y)
			};

			return newVertices;
		}
	}
}
