/*
 * Holds integer payment-channel identifiers as constants that are read through the class name. The
 * MonoBehaviour base adds no behavior. Small values name carrier and wallet channels, and values
 * from 100 up name store channels.
 */
using UnityEngine;

public class PayTypeDef : MonoBehaviour {

	#region paytype
	
	/// <summary>
	/// Free (-1) and NOFEE (0) are separate values and are not interchangeable.
	/// </summary>
	public const int PAY_TYPE_Free = -1;
	public const int PAY_TYPE_NOFEE = 0;
	public const int PAY_TYPE_QPAY = 1;
	public const int PAY_TYPE_MM = 2;
	public const int PAY_TYPE_CMGAME = 3; //中国移动游戏基地
	public const int PAY_TYPE_UNI = 4;//联通
	public const int PAY_TYPE_UNIWo= 5;//联通WO商城计费
	public const int PAY_TYPE_CTEStore = 6;//电信eStore
	public const int PAY_TYPE_Egame = 7;//电信Egame代理计费
	/// <summary>
	/// No constant uses 8 or 12, so those ids match no channel here.
	/// </summary>
	public const int PAY_TYPE_Telecom = 9; //电信SDK
	public const int PAY_TYPE_AliPay = 10; //支付宝支付
	public const int PAY_TYPE_WXPay = 11; //微信支付
	public const int PAY_TYPE_NetPay = 13; //网络支付
	
	
	
	/// <summary>
	/// Store-channel identifiers form their own range starting at 100, apart from the carrier ids
	/// below.
	/// </summary>
	public const int PAY_TYPE_Amigo = 100;
	public const int PAY_TYPE_Duoku = 101;
	public const int PAY_TYPE_Kugou = 102;
	public const int PAY_TYPE_360 = 103;
	public const int PAY_TYPE_OPPO = 104;
	public const int PAY_TYPE_Anzhi = 105;
	public const int PAY_TYPE_Mi = 106;
	public const int PAY_TYPE_Vivo = 107;
	public const int PAY_TYPE_MiWeChat = 108;
	public const int PAY_TYPE_Meizu = 109;
	public const int PAY_TYPE_UC = 110;
	public const int PAY_TYPE_Midas = 111;
	public const int PAY_TYPE_GooglePlay = 112;
	public const int PAY_TYPE_Huawei = 113;
	public const int PAY_TYPE_YSDK = 114;
	public const int PAY_TYPE_COOLPAD = 115;
	public const int PAY_TYPE_AliGame = 116;
	
	#endregion 
}
