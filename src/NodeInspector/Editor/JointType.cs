using UnityEngine;

namespace NodeInspector.Editor
{
	/// <summary>
    /// 节点间转移联线的类型
    /// </summary>
    public enum JointType
    {
        /// <summary>
        /// 初始化值
        /// </summary>
        Nan = 0,
        /// <summary>
        /// 1 in - 1 out
        /// </summary>
        OneToOne_IN,
        /// <summary>
        /// Each connection kind has separate IN and OUT entries, one for each end of a link.
        /// </summary>
        OneToMany_IN,
        ManyToOne_IN,
        OneToOne_OUT,
        OneToMany_OUT,
        ManyToOne_Out,
        ManyToMany_IN,
        ManyToMany_OUT,
        OneWay_OUT,
        OneWay_IN
    }
}
