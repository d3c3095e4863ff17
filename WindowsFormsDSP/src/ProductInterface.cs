using System.Windows.Forms;
using System.Net.Sockets;
using System.Linq.Expressions;
using WindowsFormsDSP.Communication;

namespace WindowsFormsDSP
{
   /// <summary>
   /// Each product class implements these members. Updata calls name their target by module ID and
   /// channel, except mixer and calibration data, which use module ID and a number. Only the delay,
   /// gain, filter and FIR members also take a DestGrop.
   /// </summary>
   public interface ProductInterface
   {     

       /// <summary>
       /// 获取延时器最大延时
       /// </summary>
       /// <param name="dest">目标数组</param>
       /// <param name="mod_id">模块ID</param>
       /// <param name="chan">通道号</param>
       /// <returns></returns>
       float GetDelayMax(DestGrop dest, int mod_id, int chan);


       /// <summary>
       /// 发送更新增益值指令
       /// </summary>
       /// <param name="dest">目标类型</param>
       /// <param name="mod_id">产品模块ID</param>
       /// <param name="chan">通道ID</param>
       /// <param name="op">增益值</param>
       void UpdataGain(DestGrop dest, int mod_id, int chan, GainOp op);

       /// <summary>
       /// 发送更新滤波器
       /// </summary>
       /// <param name="dest">目标类型</param>
       /// <param name="mod_id">产品模块ID</param>
       /// <param name="chan">通道ID</param>
       /// <param name="FtIndex">滤波器编号</param>
       void UpdataFilter(DestGrop dest, int mod_id, int chan, int FtIndex);

       /// <summary>
       /// 发送更新滤波器
       /// </summary>
       /// <param name="dest">目标类型</param>
       /// <param name="mod_id">产品模块ID</param>
       /// <param name="chan">通道ID</param>
       /// <param name="op">滤波器编号</param>
       void UpdataFir(DestGrop dest, int mod_id, int chan, int op);

       /// <summary>
       /// 发送更新RMS指令
       /// </summary>
       /// <param name="mod_id">产品模块ID</param>
       /// <param name="chan">通道ID</param>
       void UpdataRmsl(int mod_id, int chan);


       /// <summary>
       /// 发送更新Peak指令
       /// </summary>
       /// <param name="mod_id">产品模块ID</param>
       /// <param name="chan">通道ID</param>       
       void UpdataPeak(int mod_id, int chan);


       /// <summary>
       /// 发送更新Damp指令
       /// </summary>
       /// <param name="mod_id">产品模块ID</param>
       /// <param name="chan">通道ID</param>
       void UpdataDamp(int mod_id, int chan);

       /// <summary>
       /// 发送更新Mixer指令
       /// </summary>
       /// <param name="mod_id">产品模块ID</param>
       /// <param name="no">编号</param>
       void UpdataMixer(int mod_id, int no);

       /// <summary>
       /// 发送更新CaliData指令
       /// </summary>
       /// <param name="mod_id">产品模块ID</param>
       /// <param name="no">编号</param>
       void UpdataCali(int mod_id, int no);

       /// <summary>
       /// These five take no module, channel or DestGrop, unlike the Updata members above.
       /// </summary>
       void UpdataSleep();

       void UpdataStandby();

       void UpdataEnvIdent();

       void RemoteToVirtual();

       void Identify();

       /// <summary>
       /// Apart from GetDelayMax, this is the only member that returns a value; the rest give the
       /// caller no result.
       /// </summary>
       bool ImportMcu();

    }
}
