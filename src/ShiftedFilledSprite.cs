/*
 * Draws an NGUI filled sprite whose horizontal, non-inverted fill can have its top-right corner
 * pulled left, giving a slanted leading edge. OnFill builds one quad of positions and matching
 * UVs. It moves that corner by ShiftAmount minus FractionFillShift times the fill, in both spaces,
 * so the texture follows the slant. Radial modes split the quad into halves or quadrants, clip
 * each piece with AdjustRadial and map it back into the quad; other modes emit the quad directly.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI/Sprite (Shifted Filled)"), ExecuteInEditMode]
public class ShiftedFilledSprite : UIFilledSprite
{
		
	/// <summary>
	/// These are serialized but hidden from the inspector, and are meant to be set through
	/// ShiftAmount and FractionFillShift so that changes flag the mesh for refilling.
	/// </summary>
	[SerializeField, HideInInspector]	protected float topShiftedUV;
	[SerializeField, HideInInspector]	protected float fractionFillShift;

	// The amount by which the filled texture is shifted
	public float ShiftAmount {
		get{ return topShiftedUV; }
		set{
			// Compares first, so assigning an unchanged value does not mark the widget changed.
			if (topShiftedUV != value) {
				topShiftedUV = value;
				mChanged = true;
			}
		}
	}
	
	// The amount by which the texture is shifted prop. to fill
	public float FractionFillShift {
		get{ return fractionFillShift; }
		set{
			if (fractionFillShift != value) {
				fractionFillShift = value;
				mChanged = true;
			}
		}
	}
	
	
	// NGUI default code
	private bool AdjustRadial (Vector2[] xy, Vector2[] uv, float fill, bool invert)
	{
		// A fill below 0.001 skips the piece, and a near-full non-inverted fill keeps it whole.
		// Otherwise the fill becomes an angle from 0 to 90 degrees, and the quad is cut along that
		// ray.
		if (fill < 0.001f) return false;
		if (!invert && fill > 0.999f) return true;
		
		float f = Mathf.Clamp01(fill);
		if (!invert) f = 1f - f;
		// Example: a non-inverted fill of 0.25 gives 67.5 degrees. Sin 0.92 beats cos 0.38, so cos
		// becomes 0.41 and sin becomes 1, moving the edge through vertices 0 and 3 to 41% of the
		// way from vertex 2's y.
		f *= 90f * Mathf.Deg2Rad;
		
		float sin = Mathf.Sin(f);
		float cos = Mathf.Cos(f);
		
		if (sin > cos)
		{
			cos *= (1f / sin);
			sin = 1f;
			
			if (!invert)
			{
				xy[0].y = Mathf.Lerp(xy[2].y, xy[0].y, cos);
				xy[3].y = xy[0].y;
				uv[0].y = Mathf.Lerp(uv[2].y, uv[0].y, cos);
				uv[3].y = uv[0].y;
			}
		}
		else if (cos > sin)
		{
			sin *= (1f / cos);
			cos = 1f;

			if (invert)
			{
				xy[0].x = Mathf.Lerp(xy[2].x, xy[0].x, sin);
				xy[1].x = xy[0].x;
				uv[0].x = Mathf.Lerp(uv[2].x, uv[0].x, sin);
				uv[1].x = uv[0].x;
			}
		}
		else
		{
			sin = 1f;
			cos = 1f;
		}
		
		if (invert)
		{
			xy[1].y = Mathf.Lerp(xy[2].y, xy[0].y, cos);
			uv[1].y = Mathf.Lerp(uv[2].y, uv[0].y, cos);
		}
		else
		{
			xy[3].x = Mathf.Lerp(xy[2].x, xy[0].x, sin);
			uv[3].x = Mathf.Lerp(uv[2].x, uv[0].x, sin);
		}
		return true;
	}

	
	// NGUI default code
	private void Rotate (Vector2[] v, int offset)
	{
		// Each pass moves every vertex up one slot, with the last wrapping to slot 0, and swaps
		// its x and y.
		for (int i = 0; i < offset; ++i)
		{
			Vector2 temp = new Vector2(v[3].x, v[3].y);
			v[3].x = v[2].y;
			v[3].y = v[2].x;
			v[2].x = v[1].y;
			v[2].y = v[1].x;
			v[1].x = v[0].y;
			v[1].y = v[0].x;
			v[0].x = temp.y;
			v[0].y = temp.x;
		}
	}


    // Same as NGUI but with uv.left manipulated for the shift amount
	public override void OnFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		float u0 = 0f;
		float v0 = 0f;
		float u1 = 1f;
		float v1 = -1f;
		float u0n = mOuterUV.xMin;
		float v0n = mOuterUV.yMin;
		float u1n = mOuterUV.xMax;
		float v1n = mOuterUV.yMax;
		
		// The following vals are for the new shift method
		float u0Shiftedn = u1n;
		// These defaults keep the shifted corner at the fill edge, so every case except horizontal
		// non-inverted draws an unslanted quad.
		float u0ShiftedUV = u1;
		
		if (mFillDirection == FillDirection.Horizontal || mFillDirection == FillDirection.Vertical)
		{
			float uvFill = (u1n - u0n) * mFillAmount;
			float uvCrop = (v1n - v0n) * mFillAmount;
			
			if (fillDirection == FillDirection.Horizontal)
			{
				if (mInvert)
				{
					u0 = 1f - mFillAmount;
					u0n = u1n - uvFill;
					u0Shiftedn = u1n;
				}
				else
				{
					u1 *= mFillAmount;
					u1n = u0n + uvFill;
                    
					// Example with outer UV 0 to 1, fill 0.5, ShiftAmount 0.2 and
					// FractionFillShift 0.1: u1 and u1n are both 0.5, and both shifted values are
					// 0.5 - 0.15 = 0.35, so position and texture move together. Clamping keeps the
					// corner between the left edge and the fill edge.
					u0Shiftedn = Mathf.Clamp(u1n - (topShiftedUV - fractionFillShift * mFillAmount) * mOuterUV.width, u0n, u1n);
					u0ShiftedUV = Mathf.Clamp(u1 - topShiftedUV + fractionFillShift * mFillAmount, u0, u1);
				}
			}
			else if (fillDirection == FillDirection.Vertical)
			{
				if (mInvert)
				{
					v1 *= mFillAmount;
					v0n = v1n - uvCrop;
				}
				else
				{
					v0 = -(1f - mFillAmount);
					v1n = v0n + uvCrop;
				}
			}
		}
		
		// Computing the quad
		var xy = new Vector2[4];
		var uv = new Vector2[4];
		xy[0] = new Vector2(u0ShiftedUV, v0);
		xy[1] = new Vector2(u1, v1);
		xy[2] = new Vector2(u0, v1);
		xy[3] = new Vector2(u0, v0);
		uv[0] = new Vector2(u0Shiftedn, v1n);
		uv[1] = new Vector2(u1n, v0n);
		uv[2] = new Vector2(u0n, v0n);
		uv[3] = new Vector2(u0n, v1n);
		Color32 col = color;

		// Radial code
		if (fillDirection == FillDirection.Radial90) 
		{
            // Nothing is drawn when the fill is almost zero.
            if (!AdjustRadial (xy, uv, mFillAmount, mInvert)) 
				return;
		}
		else if (fillDirection == FillDirection.Radial180)
		{
			Vector2[] xy1 = new Vector2[4];
			Vector2[] uv1 = new Vector2[4];
			
			// Each half is rebuilt from the unit square, rotated into place, limited to half its
			// range along y, then clipped by its share of the fill.
			for (int side = 0; side < 2; ++side)
			{
				xy1[0] = new Vector2(0f, 0f);
				xy1[1] = new Vector2(0f, 1f);
				xy1[2] = new Vector2(1f, 1f);
				xy1[3] = new Vector2(1f, 0f);

				uv1[0] = new Vector2(0f, 0f);
				uv1[1] = new Vector2(0f, 1f);
				uv1[2] = new Vector2(1f, 1f);
				uv1[3] = new Vector2(1f, 0f);

				if (mInvert)
				{
					if (side > 0)
					{
						Rotate(xy1, side);
						Rotate(uv1, side);
					}
				}
				else if (side < 1)
				{
					Rotate(xy1, 1 - side);
					Rotate(uv1, 1 - side);
				}
				
				float f0, f1;

				if (side == 1)
				{
					f0 = mInvert ? 0.5f : 1f;
					f1 = mInvert ? 1f : 0.5f;
				}
				else 
				{
					f0 = mInvert ? 1f : 0.5f;
					f1 = mInvert ? 0.5f : 1f;
				}

				xy1[1].y = Mathf.Lerp(f0, f1, xy1[1].y);
				xy1[2].y = Mathf.Lerp(f0, f1, xy1[2].y);

				uv1[1].y = Mathf.Lerp(f0, f1, uv1[1].y);
				uv1[2].y = Mathf.Lerp(f0, f1, uv1[2].y);

				// With a fill of 0.75, side 0 gets 1.5, which AdjustRadial clamps to a full half,
				// and side 1 gets 0.5.
				float val = mFillAmount * 2f - side;
				bool inv = (side % 2 == 1);
				bool sml = inv;

				if (mInvert) sml = !sml;

				if (AdjustRadial(xy1, uv1, val, !inv))
				{
					// Corners are emitted forward or backward depending on side parity, and
					// mInvert flips the choice.
					if (sml)
					{
						for (int i = 0; i < 4; ++i)
						{
							f0 = Mathf.Lerp(xy[0].x, xy[2].x, xy1[i].x);
							f1 = Mathf.Lerp(xy[0].y, xy[2].y, xy1[i].y);
							float u = Mathf.Lerp(uv[0].x, uv[2].x, uv1[i].x);
							float v = Mathf.Lerp(uv[0].y, uv[2].y, uv1[i].y);
				
							verts.Add(new Vector3(f0, f1, 0f));
							uvs.Add(new Vector2(u, v));
							cols.Add(col);
						}
					}
					else
					{
						for (int i = 3; i > -1; --i)
						{
							f0 = Mathf.Lerp(xy[0].x, xy[2].x, xy1[i].x);
							f1 = Mathf.Lerp(xy[0].y, xy[2].y, xy1[i].y);
							float u = Mathf.Lerp(uv[0].x, uv[2].x, uv1[i].x);
							float v = Mathf.Lerp(uv[0].y, uv[2].y, uv1[i].y);

							verts.Add(new Vector3(f0, f1, 0f));
							uvs.Add(new Vector2(u, v));
							cols.Add(col);
						}
					}
				}
			}
			return;
		}
		else if (fillDirection == FillDirection.Radial360)
		{	
			// Four entries per quadrant: the x range, then the y range, that its unit square is
			// lerped into.
			float[] radialQuad = new float[16] { 0.5f, 1f, 0f, 0.5f, 
												0.5f, 1f, 0.5f, 1f, 0f, 0.5f, 
												0.5f, 1f, 0f, 0.5f, 0f, 0.5f };
			
			Vector2[] xy1 = new Vector2[4];
			Vector2[] uv1 = new Vector2[4];
			
			for (int side = 0; side < 4; ++side)
			{
				xy1[0] = new Vector2(0f, 0f);
				xy1[1] = new Vector2(0f, 1f);
				xy1[2] = new Vector2(1f, 1f);
				xy1[3] = new Vector2(1f, 0f);
				
				uv1[0] = new Vector2(0, 0);
				uv1[1] = new Vector2(0, 1);
				uv1[2] = new Vector2(1, 1);
				uv1[3] = new Vector2(1, 0);
				
				if (mInvert)
				{
					if (side > 0)
					{
						Rotate(xy1, side);
						Rotate(uv1, side);
					}
				}
				else if (side < 3)
				{
					Rotate(xy1, 3 - side);
					Rotate(uv1, 3 - side);
				}
				
				for (int i = 0; i < 4; ++i)
				{
					// Inverted fills read the quadrant ranges in reverse order.
					int ii = (mInvert ? (3 - side) * 4 : side * 4);
					float f0 = radialQuad[ii];
					float f1 = radialQuad[ii + 1];
					float f2 = radialQuad[ii + 2];
					float f3 = radialQuad[ii + 3];
					
					xy1[i].x = Mathf.Lerp(f0, f1, xy1[i].x);
					xy1[i].y = Mathf.Lerp(f2, f3, xy1[i].y);
					
					uv1[i].x = Mathf.Lerp(f0, f1, uv1[i].x);
					uv1[i].y = Mathf.Lerp(f2, f3, uv1[i].y);
				}
				// Example: a fill of 0.6 gives the sides 2.4, 1.4, 0.4 and -0.6. The last is below
				// 0.001, so that quadrant adds no vertices.
				float val = mFillAmount * 4f - side;
				bool inv = (side % 2 == 1);
				bool sml = inv;
				
				if (mInvert) sml = !sml;
				
				if (AdjustRadial(xy1, uv1, val, !inv))
				{
					if (sml)
					{
						for (int i = 0; i < 4; ++i)
						{
							float x = Mathf.Lerp(xy[0].x, xy[2].x, xy1[i].x);
							float y = Mathf.Lerp(xy[0].y, xy[2].y, xy1[i].y);
							float u = Mathf.Lerp(uv[0].x, uv[2].x, uv1[i].x);
							float v = Mathf.Lerp(uv[0].y, uv[2].y, uv1[i].y);
							
							verts.Add(new Vector3(x, y, 0f));
							uvs.Add(new Vector2(u, v));
							cols.Add(col);
						}
					}
					else
					{
						for (int i = 3; i > -1; --i)
						{
							float x = Mathf.Lerp(xy[0].x, xy[2].x, xy1[i].x);
							float y = Mathf.Lerp(xy[0].y, xy[2].y, xy1[i].y);
							float u = Mathf.Lerp(uv[0].x, uv[2].x, uv1[i].x);
							float v = Mathf.Lerp(uv[0].y, uv[2].y, uv1[i].y);
							
							verts.Add(new Vector3(x, y, 0f));
							uvs.Add(new Vector2(u, v));
							cols.Add(col);
						}
					}
				}
			}
			return;
		}
		
		// Horizontal, vertical and Radial90 fills reach this point and emit the single quad as
		// four vertices.
		for (int i = 0; i < 4; ++i)
		{
			verts.Add(xy[i]);
			uvs.Add(uv[i]);
			cols.Add(col);
		}
	}
}
