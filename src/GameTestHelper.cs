using UnityEngine;

/// <summary>
/// *游戏测试的控制脚本
/// </summary>
public class GameTestHelper : MonoBehaviour
{
}
