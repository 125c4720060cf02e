/*
 * Geometry for pushing a circle out of one square grid tile. CheckCollision and CheckCollisionJump
 * take the tile's corners from GetCornersRectangle and clamp the circle centre into that square to
 * find the nearest point. When the centre sits inside the tile, they ask WallAndBush which
 * neighbouring tiles are walls, so the push goes toward an open side. The result is a
 * CollisionStat whose newpos is set only when isCollide is true. The other methods are small
 * vector helpers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TembokUtil {
	/// <summary>
	/// Corners are the tile centre offset by gridHalfSize on each axis, in the order the inline
	/// labels give: (-,+), (+,+), (+,-), (-,-).
	/// </summary>
	public static Vector2[] GetCornersRectangle(int gridIndex) {
		List<Vector2> listCorners = new List<Vector2>();
		Vector2 center = Grid.GetGridCenterPosition(gridIndex);
		float x,z;

		// top left
		x = center.x - GameControl.gridHalfSize;
		z = center.y + GameControl.gridHalfSize;
		listCorners.Add(new Vector2(x,z));

		// top right
		x = center.x + GameControl.gridHalfSize;
		z = center.y + GameControl.gridHalfSize;
		listCorners.Add(new Vector2(x,z));

		// down right
		x = center.x + GameControl.gridHalfSize;
		z = center.y - GameControl.gridHalfSize;
		listCorners.Add(new Vector2(x,z));

		// down left
		x = center.x - GameControl.gridHalfSize;
		z = center.y - GameControl.gridHalfSize;
		listCorners.Add(new Vector2(x,z));

		return listCorners.ToArray();
	}

	public static Vector2 GetPerpendicular(Vector2 vector) {
		// Turns the vector a quarter turn clockwise: (1, 0) becomes (0, -1) and (0, 1) becomes (1,
		// 0).
		return new Vector2(vector.y, -vector.x);
	}

	public static Vector2[] GetAxis(Vector2 circle, Vector2[] corners) {
		List<Vector2> listAxis = new List<Vector2>();
		for(int i = 0; i < corners.Length; i++) {
			// Each axis points from one corner to the circle centre, in corner order.
			listAxis.Add(circle - corners[i]);
		}
		return listAxis.ToArray();
	}

	public static float DotProduct(Vector2 a, Vector2 b) {
		return a.x * b.x + a.y * b.y;
	}

	public static float DistanceSquared(Vector2 from, Vector2 to) {
		// Taking absolute values before squaring does not change the result.
		float dx = Mathf.Abs(from.x - to.x);
		float dz = Mathf.Abs(from.y - to.y);
		return dx * dx + dz * dz;
	}

	public static float VectorLengthSquared(Vector2 a) {
		return (a.x * a.x + a.y * a.y);
	}

	public static float VectorLength(Vector2 a) {
		return Mathf.Sqrt(a.x * a.x + a.y * a.y);
	}

	public static float FindDistance(float fromX, float fromY, float toX, float toY, bool debug = false, string debugtext = "") {
		float dx = Mathf.Abs(fromX - toX);
		float dz = Mathf.Abs(fromY - toY);
		return Mathf.Sqrt(dx * dx + dz * dz);
	}

	public static Vector2 normalize(Vector2 val) {
		float length = VectorLength(val);
		return new Vector2(val.x / length, val.y / length);
	}

	public static CollisionStat CheckCollision(Vector2 val, float rad, int gridIndex) {
		CollisionStat retVal = new CollisionStat();
		bool xOutsideX = true, xOutsideZ = true;
		Vector2[] corners = TembokUtil.GetCornersRectangle(gridIndex);
		// Starting from the first corner, the loop widens to the tile's bounding box. With corners
		// from GetCornersRectangle, min is the centre minus gridHalfSize and max is the centre
		// plus it, on both axes.
		Vector2 maxCorner = corners[0];
		Vector2 minCorner = corners[0];
		Vector2 closestPoint = Vector2.zero;
		for(int i = 1; i < corners.Length; i++) {
			maxCorner.x = Mathf.Max(maxCorner.x, corners[i].x);
			maxCorner.y = Mathf.Max(maxCorner.y, corners[i].y);
			minCorner.x = Mathf.Min(minCorner.x, corners[i].x);
			minCorner.y = Mathf.Min(minCorner.y, corners[i].y);
		}
		// Clamping val into the box gives the nearest point of the tile. Each flag drops to false
		// when val lies within that axis's range, so both false means the centre is inside the
		// tile.
		if(val.x < minCorner.x) {
			closestPoint.x = minCorner.x;
		} else if(val.x > maxCorner.x) {
			closestPoint.x = maxCorner.x;
		} else {
			closestPoint.x = val.x;
			xOutsideX = false;
		}
		if(val.y < minCorner.y) {
			closestPoint.y = minCorner.y;
		} else if(val.y > maxCorner.y) {
			closestPoint.y = maxCorner.y;
		} else {
			closestPoint.y = val.y;
			xOutsideZ = false;
		}
		
		Vector2 retClosest = closestPoint;
		bool canMoveLeft = true, canMoveRight = true, canMoveUp = true, canMoveDown = true;
		// Inside the tile the clamp returns val itself, so a separate exit point is chosen in
		// retClosest from the neighbours' wall state.
		if(!xOutsideX && !xOutsideZ) {
			Vector2 centerTile = Grid.GetGridCenterPosition(gridIndex);
			// Each probe looks one radius past an edge along the tile's centre line, and an index
			// outside the wall array counts as open. Up probes toward smaller y and down toward
			// larger y.
			canMoveLeft = !WallAndBush.IsWall (Grid.GetGridIndex (new Vector2 (minCorner.x - rad, centerTile.y)));
			canMoveRight= !WallAndBush.IsWall (Grid.GetGridIndex (new Vector2 (maxCorner.x + rad, centerTile.y)));
			canMoveUp	= !WallAndBush.IsWall (Grid.GetGridIndex (new Vector2 (centerTile.x, minCorner.y - rad)));
			canMoveDown	= !WallAndBush.IsWall (Grid.GetGridIndex (new Vector2 (centerTile.x, maxCorner.y + rad)));

			// For non-negative coordinates this is true when val is nearer the min edge: with
			// min.x 0, max.x 2 and val.x 0.5, the test is 0.5 < 1.5.
			bool isTileXLeft = Math.Abs(val.x) - Math.Abs(minCorner.x) < Math.Abs(maxCorner.x) - Math.Abs(val.x);
			bool isTileYUp = Math.Abs(val.y) - Math.Abs(minCorner.y) < Math.Abs(maxCorner.y) - Math.Abs(val.y);

			float distX;
			// This is the distance to the nearer edge on this axis, or float.MaxValue when the
			// tile beyond that edge is a wall, so a blocked axis never wins the strict comparison
			// below.
			if(isTileXLeft && canMoveLeft)	distX = Math.Abs (val.x) - Math.Abs (minCorner.x);
			else if(!isTileXLeft && canMoveRight)		distX = Math.Abs (maxCorner.x) - Math.Abs (val.x);
			else										distX = float.MaxValue;
			
			float distY;
			if(isTileYUp && canMoveUp)		distY = Math.Abs (val.y) - Math.Abs (minCorner.y);
			else if(!isTileYUp && canMoveDown)		distY = Math.Abs (maxCorner.y) - Math.Abs (val.y);
			else										distY = float.MaxValue;
			
			// Worked case: a tile from (0,0) to (2,2) with val (0.5, 1) and all sides open gives
			// distX 0.5 and distY 1, so x wins and retClosest.x becomes 0.
			if (distX < distY) {
				// Place on x axis
				if ((canMoveLeft && canMoveRight)) {
					retClosest.x = isTileXLeft ? minCorner.x : maxCorner.x;
				} else {
					// With one side blocked, the open side is taken even if it is the far edge.
					// With both blocked, retClosest.x keeps val.x and the y axis is tried instead.
					if(canMoveLeft)		retClosest.x = minCorner.x;
					if(canMoveRight)	retClosest.x = maxCorner.x;
				}
				if(!canMoveLeft && !canMoveRight) {
					if((canMoveUp && canMoveDown)) {
						retClosest.y = isTileYUp ? minCorner.y : maxCorner.y;
					} else {
						if(canMoveUp)		retClosest.y = minCorner.y;
						if(canMoveDown)		retClosest.y = maxCorner.y;
					}
				}
			} else {
				// Place on y axis first 
				if ((canMoveUp && canMoveDown)) {
					// The same rule applies on y, and the x edge is then set only when both y
					// sides are open.
					retClosest.y = isTileYUp ? minCorner.y : maxCorner.y;
				} else {
					if(canMoveUp)		retClosest.y = minCorner.y;
					if(canMoveDown)		retClosest.y = maxCorner.y;
				}

				if((canMoveUp && canMoveDown)) {
					if((canMoveLeft && canMoveRight)) {
						retClosest.x = isTileXLeft ? minCorner.x : maxCorner.x;
					} else {
						if(canMoveLeft)		retClosest.x = minCorner.x;
						if(canMoveRight)	retClosest.x = maxCorner.x;
					}
				}
			}
			
		}

		// With legacyOutsets at -1, the corner case below uses rad - 1 as its limit.
		float legacyOutsets = -1f;
		float difX, difZ;
		float newx = val.x, newz = val.y;
		// Inside the tile the distance is zero, so any positive rad counts as a hit; outside, a
		// hit needs the nearest point closer than rad. With no hit, isCollide stays false and
		// newpos stays zero.
		if(((val - closestPoint).sqrMagnitude < rad * rad)) {
			retVal.isCollide = true;
			// Here val is off the tile on both axes, beside a corner. Both offsets must lie
			// strictly between 0 and rad - 1, and then each axis moves to rad - 1 from the corner:
			// with rad 3, corner (2, 2) and val (3, 3), newpos is (4, 4). Otherwise newpos is val
			// unchanged, which always happens when rad is 1 or less.
			if(xOutsideX && xOutsideZ) {
				difX = Math.Abs(val.x - closestPoint.x);
				if(difX < rad+legacyOutsets && difX > 0) {
					difZ = Math.Abs(val.y - closestPoint.y);
					if(difZ < rad + legacyOutsets && difZ > 0) {
						if(val.x > closestPoint.x) {
							newx = closestPoint.x + (rad + legacyOutsets);
						} else if(val.x < closestPoint.x) {
							newx = closestPoint.x - (rad + legacyOutsets);
						}
						if(val.y > closestPoint.y) {
							newz = closestPoint.y + (rad + legacyOutsets);
						} else if(val.y < closestPoint.y) {
							newz = closestPoint.y - (rad + legacyOutsets);
						}
					}
				}
			} else {
				// An axis where val lies within rad outside the edge moves to exactly rad beyond
				// it: val (-0.3, 1) with rad 0.5 and the tile above gives newx -0.5. An axis the
				// clamp left unchanged moves rad past the retClosest edge instead, so the inside
				// example ends at (-0.5, 1). If retClosest equals val on that axis, it is left
				// alone.
				difX = Math.Abs(val.x - closestPoint.x);
				if(difX < rad && difX > 0) {
					if(val.x > closestPoint.x) {
						newx = closestPoint.x + rad;
					} else if(val.x < closestPoint.x) {
						newx = closestPoint.x - rad;
					}
				} else if(retClosest.x > val.x) {
					newx = retClosest.x + rad;
				} else if(retClosest.x < val.x) {
					newx = retClosest.x - rad;
				}
				difZ = Math.Abs(val.y - closestPoint.y);
				if(difZ < rad && difZ > 0) {
					if(val.y > closestPoint.y) {
						newz = closestPoint.y + rad;
					} else if(val.y < closestPoint.y) {
						newz = closestPoint.y - rad;
					}
				} else if(retClosest.y > val.y) {
					newz = retClosest.y + rad;
				} else if(retClosest.y < val.y) {
					newz = retClosest.y - rad;
				}
			}
			retVal.newpos = new Vector2(newx, newz);
		}
		return retVal;
	}

	/// <summary>
	/// Computes the same result as CheckCollision by the same steps; only the bounding-box loop and
	/// the use of DistanceSquared for the hit test are written differently.
	/// </summary>
	public static CollisionStat CheckCollisionJump(Vector2 val, float rad, int gridIndex) {
		CollisionStat retVal = new CollisionStat();
		bool xOutsideX = true, xOutsideZ = true;
		Vector2[] corners = TembokUtil.GetCornersRectangle(gridIndex);
		Vector2 maxCorner = Vector2.zero;
		Vector2 minCorner = Vector2.zero;
		Vector2 closestPoint ;
		// The first corner seeds both min and max, so the zero starting values never reach the
		// box.
		for(int i = 0; i < corners.Length; i++) {
			if(i == 0) {
				maxCorner.x= corners[i].x;
				maxCorner.y= corners[i].y;
				minCorner.x= corners[i].x;
				minCorner.y= corners[i].y;
			} else {
				if(corners[i].x > maxCorner.x) {
					maxCorner.x = corners[i].x;
				}
				if(corners[i].y > maxCorner.y) {
					maxCorner.y = corners[i].y;
				}
				if(corners[i].x < minCorner.x) {
					minCorner.x = corners[i].x;
				}
				if(corners[i].y < minCorner.y) {
					minCorner.y = corners[i].y;
				}
			}
		}
		if(val.x < minCorner.x) {
			closestPoint.x = minCorner.x;
		} else if(val.x > maxCorner.x) {
			closestPoint.x = maxCorner.x;
		} else {
			closestPoint.x = val.x;
			xOutsideX = false;
		}
		if(val.y < minCorner.y) {
			closestPoint.y = minCorner.y;
		} else if(val.y > maxCorner.y) {
			closestPoint.y = maxCorner.y;
		} else {
			closestPoint.y = val.y;
			xOutsideZ = false;
		}
		
		Vector2 retClosest = closestPoint;
		bool canMoveLeft = true, canMoveRight = true, canMoveUp = true, canMoveDown = true;
		if(!xOutsideX && !xOutsideZ) {
			Vector2 centerTile = Grid.GetGridCenterPosition(gridIndex);
			canMoveLeft = !WallAndBush.IsWall (Grid.GetGridIndex (new Vector2 (minCorner.x - rad, centerTile.y)));
			canMoveRight= !WallAndBush.IsWall (Grid.GetGridIndex (new Vector2 (maxCorner.x + rad, centerTile.y)));
			canMoveUp	= !WallAndBush.IsWall (Grid.GetGridIndex (new Vector2 (centerTile.x, minCorner.y - rad)));
			canMoveDown	= !WallAndBush.IsWall (Grid.GetGridIndex (new Vector2 (centerTile.x, maxCorner.y + rad)));

			bool isTileXLeft = Math.Abs(val.x) - Math.Abs(minCorner.x) < Math.Abs(maxCorner.x) - Math.Abs(val.x);
			bool isTileYUp = Math.Abs(val.y) - Math.Abs(minCorner.y) < Math.Abs(maxCorner.y) - Math.Abs(val.y);

			float distX;
			if(isTileXLeft && canMoveLeft)	distX = Math.Abs (val.x) - Math.Abs (minCorner.x);
			else if(!isTileXLeft && canMoveRight)		distX = Math.Abs (maxCorner.x) - Math.Abs (val.x);
			else										distX = float.MaxValue;
			
			float distY;
			if(isTileYUp && canMoveUp)		distY = Math.Abs (val.y) - Math.Abs (minCorner.y);
			else if(!isTileYUp && canMoveDown)		distY = Math.Abs (maxCorner.y) - Math.Abs (val.y);
			else										distY = float.MaxValue;
			
			if (distX < distY) {
				// Place on x axis
				if ((canMoveLeft && canMoveRight)) {
					retClosest.x = isTileXLeft ? minCorner.x : maxCorner.x;
				} else {
					if(canMoveLeft)		retClosest.x = minCorner.x;
					if(canMoveRight)	retClosest.x = maxCorner.x;
				}
				if(!canMoveLeft && !canMoveRight) {
					if((canMoveUp && canMoveDown)) {
						retClosest.y = isTileYUp ? minCorner.y : maxCorner.y;
					} else {
						if(canMoveUp)		retClosest.y = minCorner.y;
						if(canMoveDown)		retClosest.y = maxCorner.y;
					}
				}
			} else {
				// Place on y axis first 
				if ((canMoveUp && canMoveDown)) {
					retClosest.y = isTileYUp ? minCorner.y : maxCorner.y;
				} else {
					if(canMoveUp)		retClosest.y = minCorner.y;
					if(canMoveDown)		retClosest.y = maxCorner.y;
				}

				if((canMoveUp && canMoveDown)) {
					if((canMoveLeft && canMoveRight)) {
						retClosest.x = isTileXLeft ? minCorner.x : maxCorner.x;
					} else {
						if(canMoveLeft)		retClosest.x = minCorner.x;
						if(canMoveRight)	retClosest.x = maxCorner.x;
					}
				}
			}
			
		}

		float legacyOutsets = -1f;
		float difX, difZ;
		float newx = val.x, newz = val.y;
		// DistanceSquared gives the same value as the squared magnitude used in CheckCollision.
		if(DistanceSquared(val, closestPoint) < rad * rad) {
			retVal.isCollide = true;
			if(xOutsideX && xOutsideZ) {
				difX = Math.Abs(val.x - closestPoint.x);
				if(difX < rad+legacyOutsets && difX > 0) {
					difZ = Math.Abs(val.y - closestPoint.y);
					if(difZ < rad + legacyOutsets && difZ > 0) {
						if(val.x > closestPoint.x) {
							newx = closestPoint.x + (rad + legacyOutsets);
						} else if(val.x < closestPoint.x) {
							newx = closestPoint.x - (rad + legacyOutsets);
						}
						if(val.y > closestPoint.y) {
							newz = closestPoint.y + (rad + legacyOutsets);
						} else if(val.y < closestPoint.y) {
							newz = closestPoint.y - (rad + legacyOutsets);
						}
					}
				}
			} else {
				difX = Math.Abs(val.x - closestPoint.x);
				if(difX < rad && difX > 0) {
					if(val.x > closestPoint.x) {
						newx = closestPoint.x + rad;
					} else if(val.x < closestPoint.x) {
						newx = closestPoint.x - rad;
					}
				} else if(retClosest.x > val.x) {
					newx = retClosest.x + rad;
				} else if(retClosest.x < val.x) {
					newx = retClosest.x - rad;
				}
				difZ = Math.Abs(val.y - closestPoint.y);
				if(difZ < rad && difZ > 0) {
					if(val.y > closestPoint.y) {
						newz = closestPoint.y + rad;
					} else if(val.y < closestPoint.y) {
						newz = closestPoint.y - rad;
					}
				} else if(retClosest.y > val.y) {
					newz = retClosest.y + rad;
				} else if(retClosest.y < val.y) {
					newz = retClosest.y - rad;
				}
			}
			retVal.newpos = new Vector2(newx, newz);
		}
		return retVal;
	}
	/// <summary>
	/// With a non-empty list, data goes to index 0 when list[0].y is less than data.y, otherwise to
	/// index 1; the x comparison leads to the same choice either way.
	/// </summary>
	public void SortInsert(List<Vector2> list, Vector2 data) {
		for(int i = 0; i < list.Count; i++) {
			if(list[i].x >= data.x) {
				if(list[i].y < data.y) {
					list.Insert(i, data);
				} else {
					list.Insert(i + 1, data);
				}
			} else {
				if(list[i].y < data.y) {
					list.Insert(i, data);
				} else {
					list.Insert(i + 1, data);
				}
			}
			// The data goes in once, beside the first element; only an empty list takes it at the end.
			return;
		}
		list.Add(data);
	}
}
