namespace Miviro.Engine.Bll {
	public class XblDlcService : DlcService
    {
        public XblDlcService() { }
    }
}
