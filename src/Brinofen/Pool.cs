using System.Collections.Generic;
using UnityEngine;

namespace Brinofen
{
    /// <summary>
    /// 对象池接口
    /// </summary>
    public interface Pool<T>
    {
        //生产
        void Production(int number);
        //取出
        List<T> Rent(int number);
        T Rent();
        //回收
        void Return(List<T> t);
        void Return(T t);
        //清理闲置
        void ClearLieIdle();
        //全部重置
        void ClearAll();
    }
}
