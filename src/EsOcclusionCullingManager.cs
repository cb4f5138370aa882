/*
 * Hides and shows occludees using a baked grid of cells, each listing the occludees visible from
 * it, plus a per-frame screen check. Update finds the cell holding the player camera through
 * GetCellByPos and assigns it to PlayerCell. That setter shows the new cell's occludees and hides
 * the old cell's. Every occludee the grid still marks visible is then tested against a widened
 * screen range. OnEnable hides all listed occludees, OnDisable shows them again, and CellTiers is
 * indexed by y, then Rows by x, then Cells by z.
 */
using System.Collections.Generic;
using UnityEngine;

public class EsOcclusionCullingManager : MonoBehaviour {


    public LayerMask OccluderMask;

    public List<EsOccludee> Occludees;

    public Vector3 Size;

    public float CellSize;

    [System.Serializable]
    public class CellTier {
        public List<CellRow> Rows = new List<CellRow>();
    }

    [System.Serializable]
    public class CellRow {
        public List<Cell> Cells = new List<Cell>();
    }

    [System.Serializable]
    public class CellCoords {

        public int x, y, z;

        public CellCoords(int x, int y, int z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    [System.Serializable]
    public class Cell {
        public Bounds bounds;
        public EsOccludee[] VisibleOccludees;
        public CellCoords Coordinates;

        public Cell(Vector3 center, Vector3 size, CellCoords coordinates) {
            this.bounds.center = center;
            this.bounds.size = size;
            this.Coordinates = coordinates;
        }
    }

    private Cell m_PlayerCell;

    [HideInInspector]
    public List<CellTier> CellTiers = new List<CellTier>();

    /// <summary>
    /// Works only in play mode and ignores null and the current cell. The new cell's occludees are
    /// shown first, which raises their JustBecameVisible flag. The pass over the old cell then
    /// skips flagged ones, so objects listed in both cells are never switched off while the rest of
    /// the old list is hidden.
    /// </summary>
    private Cell PlayerCell {
        set {
            if (!Application.isPlaying) return;
            if (value == m_PlayerCell) return;

            if (value == null) {
                return;
            }

            //Set all of our visible occludees in the player cell to visible
            for(int i = 0; i < value.VisibleOccludees.Length; i++) {
                if (value.VisibleOccludees[i] == null) continue;
                value.VisibleOccludees[i].SetVisible(true);
                value.VisibleOccludees[i].isVisibleFromOcclusion = true;
            }

            //Then set objects that are no longer visible to false
            if (m_PlayerCell != null) {
                for(int i = 0; i < m_PlayerCell.VisibleOccludees.Length; i++) {
                    if (m_PlayerCell.VisibleOccludees[i] == null) continue;
                    //stop objects that JUST turned on from disappearing
                    if (EsOccludee.GlobalEnable && !m_PlayerCell.VisibleOccludees[i].JustBecameVisible) {
                        m_PlayerCell.VisibleOccludees[i].SetVisible(false);
                        m_PlayerCell.VisibleOccludees[i].isVisibleFromOcclusion = false;
                    }                    
                }
            }

            m_PlayerCell = value;
        }
    }

    private void OnEnable() {
        for(int i = 0; i < Occludees.Count; i++) {
            if (Occludees[i] != null) {
                Occludees[i].SetVisible(false);
                Occludees[i].isVisibleFromOcclusion = false;
            }
        }
        m_PlayerCell = null;
    }

    private void OnDisable() {
        for(int i = 0; i < Occludees.Count; i++) {
            if (Occludees[i] != null) {
                Occludees[i].SetVisible(true);
                Occludees[i].isVisibleFromOcclusion = true;
            }
        }
    }

    private void Update() {
        //Set the current player cell
        PlayerCell = GetCellByPos(Quarirex.Player.camTrans.position);

        //we need to also check the screen bounds incase an object is pretty large and only some verts in the front are visible
        for(int i = 0; i < Occludees.Count; i++) {
            // Only occludees the grid currently shows are screen-tested; ones the grid has hidden
            // stay hidden.
            if (Occludees[i] != null && Occludees[i].isVisibleFromOcclusion) {
                Camera cam = Quarirex.Player.cam;
                Vector3 screenPos = cam.WorldToScreenPoint(Occludees[i].transform.position);
                // The accepted x range reaches 92% of the screen width past each edge. At 1920
                // pixels wide it runs from about -1766 to 3686, so only objects far off to the
                // side are dropped.
                float gutter = cam.pixelWidth * .92f;

                var playerPos = Quarirex.Player.position;
                playerPos.y = Occludees[i].transform.position.y;
                // Distance is horizontal because the player's height is replaced by the object's.
                // 500 is a squared distance, about 22.4 units, inside which the object always
                // stays on.
                bool isClose = (playerPos - Occludees[i].transform.position).sqrMagnitude < 500f;

                bool visible = true;
                if (!isClose) {
                    visible = screenPos.x.Between(-gutter, cam.pixelWidth + gutter);
                    // The z from WorldToScreenPoint is depth in front of the camera in world
                    // units, so below -10 means more than 10 units behind it.
                    if(screenPos.z < -10) {
                        visible = false;
                    }
                }

                Occludees[i].SetVisible(visible);
            }
        }
    }

    /// <summary>
    /// Index order is tier (y), row (x), cell (z); coordinates outside the lists throw from the
    /// list indexer.
    /// </summary>
    private Cell GetCellByCoords(CellCoords coords) {
        return CellTiers[coords.y].Rows[coords.x].Cells[coords.z];
    }

    /// <summary>
    /// Walks the grid one axis at a time from cell (0,0,0): up through tiers until pos.y is below a
    /// cell's max y, then along rows by x, then along cells by z. Each walk stops at the last index
    /// on its axis, so positions outside the grid clamp to an edge cell. Row and cell limits are
    /// read from tier 0 and row 0, so all tiers and rows need equal counts. Example: three tiers of
    /// 10-unit cells from y = 0 and pos.y = 25 pass tiers 0 and 1 and stop in tier 2.
    /// </summary>
    public Cell GetCellByPos(Vector3 pos) {

        //Get the lowest tier and work our way up

        //The coordinates of the Cell we'll use in return
        CellCoords coords = new CellCoords(0, 0, 0);

        Cell cell = GetCellByCoords(coords);

        //Lowest tier first
        while (pos.y > cell.bounds.min.y) {
            // Reloads the cell for the index chosen on the previous pass. The loop test above
            // still used the previous cell, which holds because pos already lies at or past that
            // cell's max.
            cell = GetCellByCoords(coords);

            if (pos.y < cell.bounds.max.y) {
                break;
            }
           
            //upper limit
            if (coords.y >= CellTiers.Count - 1) {
                break;
            }
            else {
                coords.y++;
            }
        }

        //Then go through our rows of the tiers
        while (pos.x > cell.bounds.min.x) {
            cell = GetCellByCoords(coords);

            if (pos.x < cell.bounds.max.x) {
                break;
            }

            //upper limit
            if (coords.x >= CellTiers[0].Rows.Count - 1) {
                break;
            }
            else {
                coords.x++;
            }
        }

        //And finally go through our Cells of the Rows
        while (pos.z > cell.bounds.min.z) {
            cell = GetCellByCoords(coords);

            if (pos.z < cell.bounds.max.z) {
                break;
            }

            //upper limit
            if (coords.z >= CellTiers[0].Rows[0].Cells.Count - 1) {
                break;
            }
            else {
                coords.z++;
            }
        }

        return cell;
    }

    /// <summary>
    /// Each read builds a new list by flattening tiers, rows and cells in that order.
    /// </summary>
    public List<Cell> Cells {
        get {
            List<Cell> cells = new List<Cell>();
            foreach(var tier in CellTiers) {
                foreach(var row in tier.Rows) {
                    foreach(var cell in row.Cells) {
                        cells.Add(cell);
                    }
                }
            }
            return cells;
        }
    }

    /// <summary>
    /// Draws a small marker at every cell centre, stopping at the first null entry, then a larger
    /// green one on the cell holding the player position.
    /// </summary>
    private void OnDrawGizmosSelected() {
        var cells = Cells;
        if (cells == null) {
            return;
        }
        for (int i = 0; i < cells.Count; i++) {
            if (cells[i] == null) {
                return;
            }
            Gizmos.DrawWireCube(cells[i].bounds.center, Vector3.one * .2f);

        }

        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(GetCellByPos(Quarirex.Player.position).bounds.center, Vector3.one * .5f);
    }

    public void Bake() {
    }
}
