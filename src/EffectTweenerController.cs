/*
 * Turns the assigned tweeners on whenever this object is enabled and rewinds them when it is
 * disabled, so each time the object appears its tweens start over.
 */
using UnityEngine;
using UnityEngine.UI;

public class EffectTweenerController : MonoBehaviour
{
    [SerializeField] private UITweener m_tweener;
    [SerializeField] private UITweener[] m_twennerList;

    private void OnEnable()
    {
        if(m_tweener != null)
        {
            m_tweener.enabled = true;
        }

        if (m_twennerList.Length > 0)
        {
            for(int i = 0; i < m_twennerList.Length; i++)
            {
                m_twennerList[i].enabled = true;
            }
        }
    }

    /// <summary>
    /// Rewinding on disable means the tweeners are already back at their first frame when OnEnable
    /// turns them on again.
    /// </summary>
    private void OnDisable()
    {
        if (m_tweener != null)
        {
            m_tweener.ResetToBeginning();
        }

        if (m_twennerList.Length > 0)
        {
            for (int i = 0; i < m_twennerList.Length; i++)
            {
                m_twennerList[i].ResetToBeginning();
            }
        }
    }

}// class_end
