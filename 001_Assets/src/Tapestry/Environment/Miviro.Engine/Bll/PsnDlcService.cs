using MIVIRO;

namespace Miviro.Engine.Bll
{
    public class PsnDlcService : DlcService
    {
        public PsnDlcService()
        {
        }
    }
}
