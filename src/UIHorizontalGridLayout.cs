/*
 * A layout group that places children in a single row of fixed-size cells. The row runs left to
 * right, or is mirrored for right-hand start corners. An extra gap follows every m_ConstraintCount
 * cells, and curveScale optionally bends the row into an arc and tilts each cell. The horizontal
 * pass only drives anchors and size. The vertical pass sets both position axes, because the arc
 * height depends on each child's new x position. The preferred size reported to parents is one
 * cell plus padding in each direction.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

[AddComponentMenu("Layout/Horizontal Grid Layout Group", 153)]
public class UIHorizontalGridLayout : LayoutGroup {
   public enum Corner {
      UpperLeft,
      UpperRight,
      LowerLeft,
      LowerRight
   }

   public enum Axis {
      Horizontal = 0,
      Vertical = 1
   }

   public enum Constraint {
      Flexible = 0,
      FixedColumnCount = 1,
      FixedRowCount = 2
   }

   [SerializeField] protected Corner m_StartCorner = Corner.UpperLeft;
   /// <summary>
   /// Neither start axis nor constraint is serialized or has a setter, so both keep their initial
   /// values.
   /// </summary>
   protected Axis m_StartAxis = Axis.Horizontal;
   [SerializeField] protected Vector2 m_CellSize = new Vector2(100, 100);
   [SerializeField] protected Vector2 m_Spacing = Vector2.zero;
   protected Constraint m_Constraint = Constraint.FixedRowCount;
   [SerializeField] protected int m_ConstraintCount = 3;
   [SerializeField] protected float m_GroupsSpace = 0;
   [SerializeField] protected float m_CurveScale = 0;
   [SerializeField] protected bool m_CurveRotation = true;

   public Corner startCorner {
      get { return m_StartCorner; }
      set { SetProperty(ref m_StartCorner, value); }
   }

   public Vector2 cellSize {
      get { return m_CellSize; }
      set { SetProperty(ref m_CellSize, value); }
   }

   public Vector2 spacing {
      get { return m_Spacing; }
      set { SetProperty(ref m_Spacing, value); }
   }

   public int constraintCount {
      get { return m_ConstraintCount; }
      set { SetProperty(ref m_ConstraintCount, Mathf.Max(1, value)); }
   }
   
   public float groupsSpace {
      get { return m_GroupsSpace; }
      set { SetProperty(ref m_GroupsSpace, Mathf.Max(0, value)); }
   }
   
   public float curveScale {
      get { return m_CurveScale; }
      set { SetProperty(ref m_CurveScale, value); }
   }
   
   public bool curveRotation {
      get { return m_CurveRotation; }
      set { SetProperty(ref m_CurveRotation, value); }
   }

   public override void CalculateLayoutInputHorizontal() {
      base.CalculateLayoutInputHorizontal();
      // Adding and then subtracting spacing.x cancels out, so the minimum and preferred width are
      // padding plus one cell width.
      SetLayoutInputForAxis(
         padding.horizontal + (cellSize.x + spacing.x) - spacing.x,
         padding.horizontal + (cellSize.x + spacing.x) - spacing.x
         , -1, 0);
   }

   public override void CalculateLayoutInputVertical() {
      int minRows = 0;
      minRows = 1;
      // With one row, this gives padding plus one cell height.
      float minSpace = padding.vertical + (cellSize.y + spacing.y) * minRows - spacing.y;
      SetLayoutInputForAxis(minSpace, minSpace, -1, 1);
   }

   public override void SetLayoutHorizontal() {
      // Horizontally, only anchors are pinned to the top-left and each size is set to cellSize;
      // positions are set in the vertical pass.
      SetCellsAlongAxis(0);
   }

   public override void SetLayoutVertical() {
      SetCellsAlongAxis(1);
   }

   void SetCellsAlongAxis(int axis) {
      int cellCount = rectChildren.Count;
      if (axis == 0) {
         for (int i = 0; i < cellCount; i++) {
            RectTransform rect = rectChildren[i];
            m_Tracker.Add(this, rect, DrivenTransformProperties.Anchors | DrivenTransformProperties.AnchoredPosition | DrivenTransformProperties.SizeDelta);
            rect.anchorMin = Vector2.up;
            rect.anchorMax = Vector2.up;
            rect.sizeDelta = cellSize;
         }
         return;
      }

      float width = rectTransform.rect.size.x;
      float height = rectTransform.rect.size.y;
      
      int groupBy = 1;
      var cellsPerMainAxis = 1;
      cellsPerMainAxis = 1;
      // With one cell per main axis, groupBy equals cellCount (ceil(n − 0.001) = n). Every child
      // therefore gets its own column in a single row; for example, 5 children give 5 columns and
      // 1 row.
      groupBy = Mathf.CeilToInt(cellCount / (float) cellsPerMainAxis - 0.001f);
      
      // cornerX is 1 for right-hand corners and cornerY is 1 for lower corners, following the enum
      // order.
      int cornerX = (int) startCorner % 2;
      int cornerY = (int) startCorner / 2;
      int columnCount = groupBy;
      int actualColumnCount = Mathf.Clamp(groupBy, 1, cellCount);
      int actualRowCount = Mathf.Clamp(cellsPerMainAxis, 1, Mathf.CeilToInt(cellCount / (float) columnCount));
      Vector2 requiredSpace = new Vector2(
         actualColumnCount * cellSize.x + (actualColumnCount - 1) * spacing.x,
         actualRowCount * cellSize.y + (actualRowCount - 1) * spacing.y
      );
      Vector2 startOffset = new Vector2(
         GetStartOffset(0, requiredSpace.x),
         GetStartOffset(1, requiredSpace.y)
      );

      for (int i = 0; i < cellCount; i++) {
         int positionX;
         int positionY;
         
         positionX = i % columnCount;
         positionY = i / columnCount;

         if (cornerX == 1)
            positionX = actualColumnCount - 1 - positionX;
         if (cornerY == 1)
            positionY = actualRowCount - 1 - positionY;
         // Each full group of m_ConstraintCount cells adds one groupsSpace. With a constraint of 3
         // and a groupsSpace of 20, children 3–5 shift by 20 and children 6–8 by 40.
         if (m_GroupsSpace > 0)
         SetChildAlongAxis(rectChildren[i], 0, startOffset.x + (cellSize[0] + spacing[0]) * positionX + Mathf.Floor((float) i / (float) m_ConstraintCount) * m_GroupsSpace, cellSize[0]);
         else SetChildAlongAxis(rectChildren[i], 0, startOffset.x + (cellSize[0] + spacing[0]) * positionX, cellSize[0]);
         if (!Mathf.Approximately(curveScale, 0)) {
            
            // Reads the x position just set above, so the horizontal placement must come first.
            // The drop is r − √|r² − x²|: 0 at x = 0, and for r = 500 and x = 300 it is 500 − 400
            // = 100.
            float height_change = curveScale - Mathf.Sqrt(Mathf.Abs(curveScale * curveScale - Mathf.Pow(rectChildren[i].localPosition.x, 2)));
            SetChildAlongAxis(rectChildren[i], 1, startOffset.y + (cellSize[1] + spacing[1]) * positionY + height_change + spacing.y * (cellCount - 1), cellSize[1]);
            // The tilt is acos(x / r) in degrees minus 90. For r = 500 and x = 300, acos(0.6) =
            // 53.13°, giving −36.87°; at x = 0 the tilt is 0.
            if(curveRotation)
               rectChildren[i].localEulerAngles = new Vector3(0, 0, Mathf.Acos(rectChildren[i].localPosition.x / curveScale) * Mathf.Rad2Deg - 90);
         } else SetChildAlongAxis(rectChildren[i], 1, startOffset.y + (cellSize[1] + spacing[1]) * positionY, cellSize[1]);
      }
   }
}
