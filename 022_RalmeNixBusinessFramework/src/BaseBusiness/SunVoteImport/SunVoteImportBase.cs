/*
 * Declares an abstract set of "_imp" operations for a vote device link: logging, licensing,
 * connecting, disconnecting, reading and writing hardware parameters, and starting and stopping
 * votes. Results come back as int codes, and events are delivered through callbacks registered
 * with the Set...CallBack_imp methods. Concrete subclasses supply all of the behaviour.
 */
using RalmeNix.BusinessFramework.Utils.SunVoteImport;
namespace RalmeNix.BusinessFramework.BaseBusiness.SunVoteImport
{
	public abstract class SunVoteImportBase
	{
		public abstract int SetLogOn_imp(int isEnable);
		public abstract void SetLogEventCallBack_imp(SunVoteImportUtilsDef.LogEventCallBack cb);
		public abstract int License_imp(int iMode, string sInfo);
		public abstract int Connect_imp(SunVoteImportUtilsDef.ConnectType iMode, string sParam);
		public abstract int CheckBaseConnection_imp();
		public abstract void SetConnectEventCallBack_imp(SunVoteImportUtilsDef.ConnectEventCallBack cb);
		public abstract int Disconnect_imp(int baseId);
		public abstract int ReadHDParam_imp(int baseId, SunVoteImportUtilsDef.ParamType iMode);
		public abstract int ReadHDParam2_imp(int baseId, SunVoteImportUtilsDef.ParamType iMode, string sSetting);
		public abstract void SetHDParamEventCallBack_imp(SunVoteImportUtilsDef.HDParamEventCallBack cb);
		public abstract int WriteHDParam_imp(int baseId, SunVoteImportUtilsDef.ParamType iMode, string sSetting);
		public abstract int VoteStart_imp(SunVoteImportUtilsDef.VoteType iMode, string sSetting);
		public abstract int VoteStopByMsg_imp(string sInfo);
		public abstract void SetVoteEventCallBack_imp(SunVoteImportUtilsDef.VoteEventCallBack cb);
		public abstract int VoteStop_imp();
		public abstract void SetKeyEventCallBack_imp(SunVoteImportUtilsDef.KeyEventCallBack cb);
		/// <summary>
		/// Because the constructor is protected, only derived classes can create instances.
		/// </summary>
		protected SunVoteImportBase()
		{
		}
	}
}
