/*
 * Declares a four-member enum whose values a to d are numbered 0 to 3.
 */
using UnityEngine;

namespace NodeInspector.Demo.OneWay
{
    public enum TestEnum
    {
        a,
        b,
        c,
        d,
    }
}
