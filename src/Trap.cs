/*
 * Damages the player from hazards by type: holes hurt once on entry, while spikes, magma and other
 * types hurt while the player stays inside unless the player is in its buffer state, which each
 * such hit sets. Anything tagged Dog entering any trap spawns a blood effect. The player
 * controller is fetched from the play data center at Start, replacing any inspector value.
 */
using UnityEngine;

public class Trap : MonoBehaviour {
    [SerializeField, Header("Attribute")]
    private Type type;
    [SerializeField, Header("Member Variable")]
    private PlayerMainController m_playerMainController;
    [SerializeField]
    private int m_damage = 28;
    void Start() {
        Initialize();
    }
    void OnTriggerEnter2D(Collider2D other) {
        if (other.CompareTag("Player") && type == Type.Hole) {
            // Holes call ApplyDamage with an extra false argument and neither check nor set the
            // buffer flag.
            m_playerMainController.ApplyDamage(m_damage, false);
        }
        if (other.CompareTag("Dog")){
            EffectManager.instance.PlayEffect(EffectType.Blood, other.transform.position);

        }
    }

   void OnTriggerStay2D(Collider2D other) {
        if(other.CompareTag("Player")) {
			switch(type) {
                case Type.Hole:
                    break;

                case Type.Spike:
                    if(!m_playerMainController.isOnBuffer) {
						EffectManager.instance.PlayEffect(EffectType.Blood, other.transform.position,m_playerMainController.isFaceRight);
						AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
                        m_playerMainController.isOnHurt = true;
						m_playerMainController.isOnBuffer = true;
						m_playerMainController.ApplyDamage(m_damage);
					}
				break;

				// Magma sets the same flags as spikes but plays no blood effect or hit sound.
				case Type.Magma:
					if(!m_playerMainController.isOnBuffer) {
						m_playerMainController.isOnHurt = true;
						m_playerMainController.isOnBuffer = true;
						m_playerMainController.ApplyDamage(m_damage);
					}
				break;

				default:
					if(!m_playerMainController.isOnBuffer) {
						EffectManager.instance.PlayEffect(EffectType.Blood, other.transform.position,m_playerMainController.isFaceRight);
						AudioManager.instance.PlaySound(SoundType.CANO_HitStand);
						m_playerMainController.isOnHurt = true;
						m_playerMainController.isOnBuffer = true;
						m_playerMainController.ApplyDamage(m_damage);
					}
				break;
			}
		}
	}

	private void Initialize() {
		m_playerMainController = PlayDataCenter.instance.player;
	}

	private enum Type {
		None,
		Hole,
		Spike,
		Magma,
		Other
	}
}
