using DevExpress.Xpf.Grid;

namespace MjWpfControls
{
    /// <summary>
    /// 프로그램 공용 그리드 (GridControl)
    /// </summary>
    public class MjDataGrid : GridControl
    {
    }
}
