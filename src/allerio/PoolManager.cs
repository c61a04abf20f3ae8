/*
 * Keeps inactive GameObjects in queues keyed by name so they can be reused instead of
 * instantiated. Spawns read the queue named after the prefab plus "(Clone)", which is the name
 * Instantiate gives copies. DestroyObject files objects back under their current name. The
 * positional spawn also refuses a position used recently, tracked in a queue that loses one entry
 * every 0.02 s.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace allerio
{
    public class PoolManager : MonoBehaviour
    {
        public static PoolManager instance = null;
        /// <summary>
        /// Recently used spawn positions, oldest first.
        /// </summary>
        Queue<Vector2> vec2 = new Queue<Vector2>();

        private Dictionary<string, Queue<GameObject>> pool = new Dictionary<string, Queue<GameObject>>();//对象池
        private PoolManager() { }

        void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
        }
        void Start()
        {

            // Starting after one second, drops the oldest remembered position 50 times a second.
            // With five positions queued, the newest clears after about 0.1 s.
            InvokeRepeating("DeVec2Queue", 1, 0.02f);
        }

        void DeVec2Queue()
        {
            if (vec2.Count > 0)
            {
                vec2.Dequeue();
            }
        }
        /// <summary>
        /// 生成物体
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="position"></param>
        /// <param name="rotation"></param>
        /// <returns></returns>
        public GameObject SpwanObject(GameObject obj, Vector3 position, Quaternion rotation)
        {
            // Contains compares x and y exactly, since z is dropped in the conversion to Vector2.
            // Callers get null here and must check for it.
            if (vec2.Contains(position))//防止生成的球相互重叠
            {
                return null;
            }

            vec2.Enqueue(position);

            // Instantiate names copies with the prefab name plus "(Clone)", which is the key
            // DestroyObject stores them under. Renaming a spawned object breaks this match.
            string objName = obj.name + "(Clone)";
            GameObject temp;
            if (pool.ContainsKey(objName) && pool[objName].Count > 0)//池中有对象且不为0
            {
                Queue<GameObject> list = pool[objName];
                temp = list.Dequeue();
                temp.SetActive(true);
                temp.transform.position = position;
                temp.transform.rotation = rotation;
            }
            else
            {
                // A fresh copy is not tracked anywhere. It joins the pool only when passed to
                // DestroyObject.
                temp = GameObject.Instantiate(obj, position, rotation);
            }
            return temp;
        }

        public GameObject SpwanObject(GameObject obj, Transform trans)//实例化带底部动画的物体
        {
            string objName = obj.name + "(Clone)";
            GameObject temp =null;
            if (pool.ContainsKey(objName) && pool[objName].Count > 0)//池中有对象且不为0
            {
                Queue<GameObject> list = pool[objName];
                temp = list.Dequeue();
                temp.transform.SetParent(trans);
                temp.transform.localPosition = Vector3.zero;
                temp.transform.localRotation = Quaternion.identity;
            }
            else
            {
                temp = GameObject.Instantiate(obj,trans);
            }
            temp.SetActive(true);
            return temp;
        }
        /// <summary>
        /// 物体下场 压到对象池中
        /// </summary>
        /// <param name="obj"></param>
        public void DestroyObject(GameObject obj)
        {
            // The key is the object's current name. Calling this twice for the same object queues
            // it twice, and two later spawns would then return the same instance.
            string objName = obj.name;//获得物体的名字
            if (pool.ContainsKey(objName))
            {
                Queue<GameObject> list = pool[objName];
                list.Enqueue(obj);
            }
            else
            {
                Queue<GameObject> list = new Queue<GameObject>();
                list.Enqueue(obj);
                pool[objName] = list;
            }
            // Parks the object at (100, 100, 0) before deactivating it. Both spawn methods set its
            // place again on reuse.
            obj.transform.position = Vector2.one * 100;
            obj.SetActive(false);
        }
    }
}
