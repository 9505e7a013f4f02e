/*
 * Extends the grid layout so that cell size is recomputed each time horizontal layout input is
 * calculated. The cells are sized to fit a fixed column or row count into the rect. The serialized
 * flag picks which count is fixed, and the other count is derived from the child count. Both
 * counts then divide the width and height left after padding and spacing.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[AddComponentMenu( "Layout/Auto Grid Layout Group", 152 )]
public class AutoGridLayout : GridLayoutGroup
{
    [SerializeField]
    private bool m_IsColumn;
    [SerializeField]
    private int m_Column = 1;
    [SerializeField]
    private int m_Row = 1;

    public override void CalculateLayoutInputHorizontal()
    {
        base.CalculateLayoutInputHorizontal();
        float currentColumnOrRow = -1;
        float numOfRow;
        if (m_IsColumn)
        {
            currentColumnOrRow =  m_Column;
            if (currentColumnOrRow <= 0)
            {
                currentColumnOrRow = 1;
            }
            // Float division then ceiling: 7 children in 3 columns gives 2.33, so 3 rows. Max
            // keeps zero children at 1.
            numOfRow = Mathf.Max(1, Mathf.CeilToInt(transform.childCount /currentColumnOrRow ));
        }
        else
        {
            numOfRow =  m_Row;
            if (numOfRow <= 0)
            {
                numOfRow = 1;
            }
            currentColumnOrRow = Mathf.Max(1, Mathf.CeilToInt(transform.childCount /numOfRow ));

        }
        float cellHeight = (rectTransform.rect.height - (numOfRow - 1) * spacing.y - (padding.top+padding.bottom)) / numOfRow;
        float cellWidth = (rectTransform.rect.width - (currentColumnOrRow - 1) * spacing.x - (padding.right+padding.left)) / currentColumnOrRow;
        Vector2 cellSize = new Vector2( cellWidth, cellHeight );
        this.cellSize = cellSize ;
    }
}
