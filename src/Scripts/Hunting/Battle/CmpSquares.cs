/*
 * Builds and indexes the battle board of Width by Height squares. Setting must run first: it
 * creates one child object per square with a Map-layer box collider, a CmpSquareColorManager and a
 * SpriteRenderer, and stores them in squareList_, which every other method reads. Grid coordinates
 * map to local positions at SquareSize/100 units per square. Positions off the board become null,
 * and SetStayUnit records which unit covers each square.
 */
using System.Collections;
using UnityEngine;

namespace Battle
{
	/// <summary>マスの位置(左下が0,0)</summary>
	public class SquaresPosition
	{
		public int x;
		public int y;

		public SquaresPosition(int _x, int _y)
		{
			x = _x;
			y = _y;
		}
	}

	/// <summary>マス一つ: そのオブジェクトと、いるユニット</summary>
	public class SquareStayInfo
	{
		public GameObject square_;
		public CmpBattleUnitBase currentUnit_;
	}

	/// <summary>
	/// バトルのマス目(横Width×縦Height). 各マスはレイヤー"Map"のコライダーと塗り(CmpSquareColorManager)を持ち、いるユニットを覚える.
	/// </summary>
	public class CmpSquares : MonoBehaviour
	{
		public const int Width = 9;
		public const int Height = 5;
		// 一マスの大きさ(ピクセル. 100で1)
		private const float SquareSize = 128.0f;

		// マス目の線
		public GameObject fieldMesh_;

		private SquareStayInfo[,] squareList_;

		/// <summary>マスを作る.</summary>
		public void Setting()
		{
			squareList_ = new SquareStayInfo[Width, Height];
			for (int x = 0; x < Width; x++)
			{
				for (int y = 0; y < Height; y++)
				{
					GameObject square = new GameObject(string.Format("Square_{0}_{1}", x, y));
					square.layer = LayerMask.NameToLayer("Map");
					square.transform.SetParent(transform, false);
					square.transform.localPosition = GetSquareLocalPosition(new SquaresPosition(x, y));
					// The collider uses the same /100 scale as GetSquareLocalPosition, so each
					// 1.28-unit collider exactly fills its square with no gaps or overlap.
					square.AddComponent<BoxCollider2D>().size = GetSquareSize() / 100.0f;
					square.AddComponent<CmpSquareColorManager>().colorRenderer_ = square.AddComponent<SpriteRenderer>();
					squareList_[x, y] = new SquareStayInfo { square_ = square };
				}
			}
			SetFieldMeshVisible(false);
		}

		public Vector2 GetSquareSize()
		{
			return new Vector2(SquareSize, SquareSize);
		}

		public Vector3 GetSquareLocalPosition(SquaresPosition _pos)
		{
			// Example: square (2, 1) sits at local (2.56, 1.28, 0), and (0, 0) sits at the board
			// object's origin.
			return new Vector3(_pos.x, _pos.y, 0.0f) * (SquareSize / 100.0f);
		}

		public void SetFieldMeshVisible(bool _visible)
		{
			fieldMesh_.SetActive(_visible);
		}

		/// <summary>盤の中なら_posをそのマスに、外ならnullにする.</summary>
		public void SetSquarePosition(ref SquaresPosition _pos, int _x, int _y)
		{
			_pos = IsInside(_x, _y) ? new SquaresPosition(_x, _y) : null;
		}

		/// <summary>マス(盤の外はnull)</summary>
		public SquareStayInfo GetSquareInfo(SquaresPosition _pos)
		{
			// Null marks an off-board square. Callers that use the result directly, such as
			// SetSquareColor, need a position inside the board, and _pos itself must not be null.
			return IsInside(_pos.x, _pos.y) ? squareList_[_pos.x, _pos.y] : null;
		}

		/// <summary>_posからの範囲(ずれの列)のマス. 盤の外はnull.</summary>
		public ArrayList CheckTargetSquares_GetInfo(SquaresPosition _pos, int[][] _range)
		{
			// One entry is added per offset, in _range order, including nulls for off-board
			// squares, so consumers must skip nulls. Example: from (0, 0) the offset (-1, 0)
			// yields null.
			ArrayList list = new ArrayList();
			foreach (int[] offset in _range)
			{
				list.Add(GetSquareInfo(new SquaresPosition(_pos.x + offset[0], _pos.y + offset[1])));
			}
			return list;
		}

		public SquaresPosition getSquarePosition(GameObject _square)
		{
			// Linear scan over all 45 squares comparing object references; returns null when
			// _square is not one of the board's squares.
			for (int x = 0; x < Width; x++)
			{
				for (int y = 0; y < Height; y++)
				{
					if (squareList_[x, y].square_ == _square)
					{
						return new SquaresPosition(x, y);
					}
				}
			}
			return null;
		}

		/// <param name="_isBlink">点滅させる(点滅は描かない)</param>
		public void SetSquareColor(long _index, CmpSquareColorManager.SquareOption _option, SquaresPosition _pos, CmpSquareColorManager.Size _size, bool _isBlink)
		{
			GetSquareInfo(_pos).square_.GetComponent<CmpSquareColorManager>().SetColor(_index, _option, _size);
		}

		public void ClearSquareColor(long _index, CmpSquareColorManager.SquareOption _option, SquaresPosition _pos)
		{
			GetSquareInfo(_pos).square_.GetComponent<CmpSquareColorManager>().ClearColor(_index, _option);
		}

		/// <summary>ユニットがいるマス(大きさ分)に、ユニットを置く・外す.</summary>
		public void SetStayUnit(CmpBattleUnitBase _unit, bool _isStay)
		{
			// A unit covers a count-by-count block with currentPos_ as its lower-left corner. The
			// whole block must lie on the board, or the array access throws
			// IndexOutOfRangeException.
			int count = _unit.GetSquareCount();
			for (int x = 0; x < count; x++)
			{
				for (int y = 0; y < count; y++)
				{
					squareList_[_unit.currentPos_.x + x, _unit.currentPos_.y + y].currentUnit_ = _isStay ? _unit : null;
				}
			}
		}

		private bool IsInside(int _x, int _y)
		{
			return 0 <= _x && _x < Width && 0 <= _y && _y < Height;
		}
	}
}
