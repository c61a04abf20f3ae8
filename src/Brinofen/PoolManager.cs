/*
 * Keeps a pool of GameObjects loaded from Resources at path + "/" + name, split into an idle
 * dictionary (waitTask) and an in-use dictionary (executeTask) keyed by a running integer id.
 * Production instantiates inactive copies into the idle set. Rent moves entries from idle to
 * in-use, producing more first when too few are idle, and Return moves them back by matching the
 * object. The clear methods destroy the objects and empty the dictionaries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Brinofen
{
    public class PoolManager : Pool<GameObject>
    {
        private string name;
        private string path;
        /// <summary>
        /// Next id to hand out; it only grows and is never reset, so ids stay unique even after
        /// objects are rented, returned or cleared.
        /// </summary>
        private int number;
        private Dictionary<int, GameObject> waitTask;
        private Dictionary<int, GameObject> executeTask;

        public PoolManager(string name, string path)
        {
            this.name = name;
            this.path = path;
            number = 0;
            waitTask = new Dictionary<int, GameObject>();
            executeTask = new Dictionary<int, GameObject>();
        }

        /// <summary>
        /// 清空所有空闲池
        /// </summary>
        public void ClearLieIdle()
        {
            Clear(waitTask);
        }

        /// <summary>
        /// 清空所有池
        /// </summary>
        public void ClearAll()
        {
            Clear(waitTask);
            Clear(executeTask);
        }

        /// <summary>
        /// Each new copy is stored under the current id, then the id advances and the copy is
        /// deactivated, so idle objects sit inactive until used.
        /// </summary>
        public void Production(int number)
        {
            for (int i = 0; i < number; i++)
            {
                GameObject atmp = GameObject.Instantiate(Resources.Load(path + "/" + name)) as GameObject;
                waitTask.Add(this.number, atmp);
                this.number++;
                atmp.SetActive(false);
            }
        }

        /// <summary>
        /// 租借列表
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public List<GameObject> Rent(int number)
        {
            // Tops up only the shortfall: with 2 idle and 5 requested, Production(3) runs, leaving
            // exactly 5 idle keys for the loop below.
            if (waitTask.Count < number)
            {
                Production(number - waitTask.Count);
            }
            // Keys are copied to a list first because waitTask is changed inside the loop, and
            // removing from a Dictionary while enumerating it throws.
            List<int> keys = new List<int>(waitTask.Keys);
            List<GameObject> list = new List<GameObject>();
            for (int i = 0; i < number; i++)
            {
                int key = keys[i];
                GameObject value = waitTask[key];
                waitTask.Remove(key);
                executeTask.Add(key, value);
                list.Add(value);
            }
            return list;
        }

        /// <summary>
        /// 租借对象
        /// </summary>
        /// <returns></returns>
        public GameObject Rent()
        {
            if (waitTask.Count < 1)
            {
                Production(1);
            }
            List<int> keys = new List<int>(waitTask.Keys);
            int key = keys[0];
            GameObject value = waitTask[key];
            waitTask.Remove(key);
            executeTask.Add(key, value);
            return value;
        }

        /// <summary>
        /// 归还列表
        /// </summary>
        public void Return(List<GameObject> t)
        {
            foreach (var item in t)
            {
                Return(item);
            }
        }

        /// <summary>
        /// 归还对象
        /// </summary>
        public void Return(GameObject t)
        {
            // Iterates over a copy of executeTask because entries are removed and moved during the
            // loop; an object that is not currently rented matches nothing and is ignored.
            Dictionary<int, GameObject> tmp = new Dictionary<int, GameObject>(executeTask);
            foreach (var item in tmp)
            {
                if (t == item.Value)
                {
                    executeTask.Remove(item.Key);
                    waitTask.Add(item.Key, item.Value);
                }
            }
        }

        private void Clear(Dictionary<int, GameObject> dictionary)
        {
            foreach (var item in dictionary)
            {
                Object.Destroy(item.Value);
            }
            dictionary.Clear();
        }
    }

}
