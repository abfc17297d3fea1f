/*
 * Moves a cloud that trails the character: its horizontal speed follows the gap to the character,
 * its vertical speed eases toward the character's height, and it is destroyed once Character is
 * gone.
 */
using UnityEngine;

public class BlackCloudScript : MonoBehaviour {

	public CharacterController Character;
	private Transform _transform;
	private Vector3 _curPos;
	public float DistDelta;
	private float AccelTime;
	private float CurSpeed;
	public float FollowSpeed;
	public float Speed;
	public float HightDelta;
	public float VertSpeed;

	// Use this for initialization
	void Start () {
		_transform = transform;
	}
	
	// Update is called once per frame
	void Update () {
		if(!Character) {
			Destroy(gameObject);
		}
		_curPos = _transform.position;
		if(Character && Character.CharacterControllerTransform) {
			// When the cloud is less than DistDelta ahead, speed grows with the gap. For example,
			// DistDelta 3, character x 10 and cloud x 9 give FollowSpeed*4. When it is further
			// ahead, it moves at the fixed Speed.
			if(Character.CharacterControllerTransform.position.x - _transform.position.x > -DistDelta) {
				AccelTime += Time.deltaTime;
				CurSpeed = FollowSpeed *(Character.CharacterControllerTransform.position.x - _transform.position.x + DistDelta);
			}else {
				CurSpeed = Speed;
				AccelTime = 0.0f;
			}
			// VertSpeed changes by 0.5 per second and is clamped to ±0.5. It sinks while the cloud
			// is more than HightDelta above the character and rises otherwise.
			if(_transform.position.y - Character.CharacterControllerTransform.position.y> HightDelta ) {
				VertSpeed -= 0.5f*Time.deltaTime;
				if(VertSpeed <= -0.5f) {
					VertSpeed = -0.5f;
				}
			}else {
				VertSpeed += 0.5f*Time.deltaTime;
				if(VertSpeed >= 0.5f) {
					VertSpeed = 0.5f;
				}
			}
		}
		_transform.position = _curPos + new Vector3(CurSpeed*Time.deltaTime,VertSpeed * Time.deltaTime, 0 );
	}
}
