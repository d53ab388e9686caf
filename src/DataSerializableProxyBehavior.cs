using UnityEngine;

/*
 * $DataSerializableBehavior+CustomBehaviorType> 클래스의 구조체를 MonoBehavior로 이용도록 구현한 Adapter.
 */
[ExecuteInEditMode]
public class DataSerializableProxyBehavior : DataSerializableBehavior {
}
