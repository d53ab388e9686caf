/*
 * Declares the contract DataSerializer drives: an object reads or writes all its fields in one
 * Serialize method, and a factory maps objects to integer type codes and back.
 */
using UnityEngine;

/*
 * DataSerializer가 처리가능한 형태의  Generic interface.
 * Serialize(DataSerializer)로 data를 읽거나 쓸 수 있도록 구현.
 */ 
public interface IDataSerializable {
	void Serialize(DataSerializer ds);
}

/*
 * IDataSerializable object를 만드는 factory인터페이스.
 * byte[] -> object build 후 Serialize(ds)할때 다른 타입의 object가 넘어오기 때문에 object 판별을 할 수 있어야 하기 때문에,
 * 처리가 가능하도록 factory를 구현해서 건내줘야한다.
 */

public interface IDataSerializableFactory {
	int GetSerializableType(IDataSerializable data);
	IDataSerializable GetInstance(int type);
}
