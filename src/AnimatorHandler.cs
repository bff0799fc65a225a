using System;
using UnityEngine;

/// <summary>
/// 將此類別添加在有 Animator 組件的物件身上，可以通過動畫幀事件觸發物件方法
/// </summary>
public class AnimatorHandler : MonoBehaviour
{
	/// <summary>
	/// 動畫事件A
	/// </summary>
	public Action EventMethodA;

	/// <summary>
	/// 動畫事件B
	/// </summary>
	public Action EventMethodB;

	/// <summary>
	/// 動畫事件C
	/// </summary>
	public Action EventMethodC;

	/// <summary>
	/// 動畫事件D
	/// </summary>
	public Action EventMethodD;

	/// <summary>
	/// 動畫事件E
	/// </summary>
	public Action EventMethodE;

	/// <summary>
	/// Called by name from animation frame events; a null handler is ignored.
	/// </summary>
	private void _MethodA()
	{
		if (EventMethodA != null){
			EventMethodA();
		}
		return;
	}

	private void _MethodB()
	{
		if (EventMethodB != null){
			EventMethodB();
		}
		return;
	}

	private void _MethodC()
	{
		if (EventMethodC != null){
			EventMethodC();
		}
 		return;
	}

 	private void _MethodD()
	{
		if (EventMethodD != null){
			EventMethodD();
		}
 		return;
	}

 	private void _MethodE()
	{
		if (EventMethodE != null){
			EventMethodE();
		}
		return;
	}
}
