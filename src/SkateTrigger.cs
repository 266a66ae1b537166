/*
 * Fires inspector-assigned UnityEvents when colliders enter, stay in or leave this object's
 * trigger, filtered by a layer mask and by either a one-shot rule or a cooldown rule.
 */
using UnityEngine;using UnityEngine.Events;[RequireComponent(typeof(Collider))]
public class SkateTrigger:MonoBehaviour{[SerializeField]private eTriggerType TriggerType;[SerializeField]private UnityEvent TriggerEnterAction,TriggerStayAction,TriggerExitAction;[SerializeField][Tooltip("How much time between each activation.")]private float AlwaysDelayTime;[SerializeField]private LayerMask CollisionMask=17039360;private int m_enterCount;private int m_stayCount;private int m_exitCount;private float m_lastTriggerTime;
/// <summary>
/// Awake moves the object onto a fixed layer. TryUnityEvent rejects a null collider. In once mode
/// it also rejects every call after the first successful enter, including stay and exit calls. In
/// alwaysDelay mode it rejects calls within AlwaysDelayTime of the last success, and all three
/// events share that one timestamp. The collider's layer picks one mask bit: layer 8 tests
/// 1&lt;&lt;8 = 256.
/// </summary>
void Awake(){gameObject.layer=13;}bool TryUnityEvent(UnityEvent aUnityEvent,Collider aCollider){if(aCollider==null||aCollider.gameObject==null){return false;}if(TriggerType==eTriggerType.once&&m_enterCount>0){return false;}if(TriggerType==eTriggerType.alwaysDelay&&(Time.time<(m_lastTriggerTime+AlwaysDelayTime))){return false;}if((CollisionMask.value&(1<<aCollider.gameObject.layer))!=0){m_lastTriggerTime=Time.time;aUnityEvent.Invoke();return true;}return false;}
/// <summary>
/// Each counter grows only when its event actually fired, and only m_enterCount is read back, by
/// the once rule.
/// </summary>
void OnTriggerEnter(Collider aCollider){if(TryUnityEvent(TriggerEnterAction,aCollider)){++m_enterCount;}}void OnTriggerStay(Collider aCollider){if(TryUnityEvent(TriggerStayAction,aCollider)){++m_stayCount;}}void OnTriggerExit(Collider aCollider){if(TryUnityEvent(TriggerExitAction,aCollider)){++m_exitCount;}}public enum eTriggerType{once=0,alwaysDelay=1}}
