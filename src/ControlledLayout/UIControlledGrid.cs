/*
 * Lays out a flat list of RectTransforms as a grid of fixed-size cells, like Unity's
 * GridLayoutGroup, but only when CalculateLayout is called. CalculateLayout first stores the
 * grid's required width and height through the base class. It then places the children, and with
 * m_resizeContainer it resizes this RectTransform along the axis the constraint leaves free. Cells
 * are filled along startAxis from startCorner, and the block of cells is offset inside the padding
 * by childAlignment.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ControlledLayout
{
    [AddComponentMenu("Layout/UI Controlled Grid Layout", 251)]
    public class UIControlledGrid : UIControlledLayout
    {
        public GridLayoutGroup.Corner startCorner;
        public GridLayoutGroup.Axis startAxis;
    
        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing = Vector2.zero;
        public GridLayoutGroup.Constraint m_Constraint;
        public int m_ConstraintCount = 2;
        public bool m_resizeContainer = true;
    
        public override void CalculateLayout()
        {
            base.CalculateLayout();

            int horizontal = 0;
            int vertical = 0;

            if (m_Constraint == GridLayoutGroup.Constraint.FixedColumnCount)
            {
                // For a fixed column count the stored width is m_ConstraintCount cells wide.
                horizontal = vertical = m_ConstraintCount;
            }
            else if (m_Constraint == GridLayoutGroup.Constraint.FixedRowCount)
            {
                // For a fixed row count the column count is the child count divided by rows,
                // rounded up. The 0.001 stops an exact division from rounding up to an extra
                // column, e.g. 6 children in 2 rows give 3 columns, and 7 give 4.
                horizontal = vertical = Mathf.CeilToInt(rectChildren.Count / (float)m_ConstraintCount - 0.001f);
            }
            else
            {
                horizontal = 1;
                vertical = Mathf.CeilToInt(Mathf.Sqrt(rectChildren.Count));
            }
    
            // Stored width = horizontal padding + columns*(cell+spacing) - one spacing, e.g.
            // padding 0, cell 100, spacing 10 and 3 columns give 320.
            SetLayoutInputForAxis(padding.horizontal + (cellSize.x + spacing.x) * horizontal - spacing.x, 0);
            CalculateLayoutInputVertical();
            // Horizontal only anchors and sizes each cell; the vertical pass does the positioning
            // on both axes.
            SetLayoutHorizontal();
            SetLayoutVertical();

            if (m_resizeContainer)
            {
                // A fixed column count leaves height free, so the container takes the computed
                // height; a fixed row count leaves width free, so it takes the computed width.
                if (m_Constraint == GridLayoutGroup.Constraint.FixedColumnCount)
                { 
                    rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,
                        GetTotalSize(1));
                }
                else if (m_Constraint == GridLayoutGroup.Constraint.FixedRowCount)
                { 
                    rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,
                        GetTotalSize(0));
                }
            }
        }

        public override void CalculateLayoutInputVertical()
        {
            int minRows = 0;
    		if (m_Constraint == GridLayoutGroup.Constraint.FixedColumnCount)
    		{
    		    // E.g. 7 children in 3 columns give ceil(2.332) = 3 rows.
    		    minRows = Mathf.CeilToInt(rectChildren.Count / (float)m_ConstraintCount - 0.001f);
            }
    		else if (m_Constraint == GridLayoutGroup.Constraint.FixedRowCount)
    		{
                minRows = m_ConstraintCount;
    		}
    		else
    		{
                float width = rectTransform.rect.size.x;
                // Flexible mode fits as many columns as the current width allows, at least one.
                int cellCountX = Mathf.Max(1, Mathf.FloorToInt((width - padding.horizontal + spacing.x + 0.001f) / (cellSize.x + spacing.x)));
                minRows = Mathf.CeilToInt(rectChildren.Count / (float)cellCountX);
            }
    
    		// Required height = vertical padding + rows*(cell+spacing) - one spacing.
    		float minSpace = padding.vertical + (cellSize.y + spacing.y) * minRows - spacing.y;
            SetLayoutInputForAxis(minSpace, 1);
        }

        public override void SetLayoutHorizontal()
        {
            SetCellsAlongAxis(0);
        }
    
        public override void SetLayoutVertical()
        {
            SetCellsAlongAxis(1);
        }
    
        private void SetCellsAlongAxis(int axis)
        {
            if (axis == 0)
            {
    			for (int i = 0; i < rectChildren.Count; i++)
    			{
                    RectTransform rect = rectChildren[i];
                    
                    // Pins each child to the top-left corner with the cell size.
                    rect.anchorMin = Vector2.up;
                    rect.anchorMax = Vector2.up;
                    rect.sizeDelta = cellSize;
                }
                return;
            }
    
            float width = rectTransform.rect.size.x;
            float height = rectTransform.rect.size.y;

            int cellCountX = 1;
            int cellCountY = 1;

            if (m_Constraint == GridLayoutGroup.Constraint.FixedColumnCount)
            {
                cellCountX = m_ConstraintCount;
                cellCountY = Mathf.CeilToInt(rectChildren.Count / (float)cellCountX - 0.001f);
            }
            else if (m_Constraint == GridLayoutGroup.Constraint.FixedRowCount)
            {
               cellCountY = m_ConstraintCount;
               cellCountX = Mathf.CeilToInt(rectChildren.Count / (float)cellCountY - 0.001f);
            }
            else
            {
                // A cell step of zero or less means no limit on cells per row or column.
                if (cellSize.x + spacing.x <= 0)
                    cellCountX = int.MaxValue;
                else
                    cellCountX = Mathf.Max(1, Mathf.FloorToInt((width - padding.horizontal + spacing.x + 0.001f) / (cellSize.x + spacing.x)));

                if (cellSize.y + spacing.y <= 0)
                    cellCountY = int.MaxValue;
                else
                    cellCountY = Mathf.Max(1, Mathf.FloorToInt((height - padding.vertical + spacing.y + 0.001f) / (cellSize.y + spacing.y)));
            }

            // Unity's Corner values run upper-left, upper-right, lower-left, lower-right. So
            // cornerX is 1 for right corners and cornerY is 1 for lower ones.
            int cornerX = (int)startCorner % 2;
            int cornerY = (int)startCorner / 2;

            int cellsPerMainAxis;
            int actualCellCountX;
            int actualCellCountY;
            if (startAxis == GridLayoutGroup.Axis.Horizontal)
            {
                cellsPerMainAxis = cellCountX;
                // Clamps the counts to what the children actually fill, so alignment centres the
                // used block and not the whole constraint.
                actualCellCountX = Mathf.Clamp(cellCountX, 1, rectChildren.Count);
                actualCellCountY = Mathf.Clamp(cellCountY, 1, Mathf.CeilToInt(rectChildren.Count / (float)cellsPerMainAxis));
            }
            else
            {
                cellsPerMainAxis = cellCountY;
                actualCellCountY = Mathf.Clamp(cellCountY, 1, rectChildren.Count);
                actualCellCountX = Mathf.Clamp(cellCountX, 1, Mathf.CeilToInt(rectChildren.Count / (float)cellsPerMainAxis));
            }

            Vector2 requiredSpace = new Vector2(
                actualCellCountX * cellSize.x + (actualCellCountX - 1) * spacing.x,
                actualCellCountY * cellSize.y + (actualCellCountY - 1) * spacing.y
            );
            Vector2 startOffset = new Vector2(
                GetStartOffset(0, requiredSpace.x),
                GetStartOffset(1, requiredSpace.y)
            );
            
            for (int i = 0; i < rectChildren.Count; i++)
            {
                int positionX;
                int positionY;
                if (startAxis == GridLayoutGroup.Axis.Horizontal)
                {
                    // Horizontal start axis fills rows first: with 3 per row, index 4 goes to
                    // column 1, row 1.
                    positionX = i % cellsPerMainAxis;
                    positionY = i / cellsPerMainAxis;
                }
                else
                {
                    positionX = i / cellsPerMainAxis;
                    positionY = i % cellsPerMainAxis;
                }

                // Mirrors the index for right or lower start corners, e.g. column 2 of 3 becomes
                // column 0.
                if (cornerX == 1)
                    positionX = actualCellCountX - 1 - positionX;
                if (cornerY == 1)
                    positionY = actualCellCountY - 1 - positionY;

                // Positions are measured from the parent's left and top edges.
                SetChildAlongAxis(rectChildren[i], 0, startOffset.x + (cellSize[0] + spacing[0]) * positionX, cellSize[0]);
                SetChildAlongAxis(rectChildren[i], 1, startOffset.y + (cellSize[1] + spacing[1]) * positionY, cellSize[1]);
            }
        }
    }
}
