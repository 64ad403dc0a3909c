/*
 * Reparents transforms from a string of index pairs: "2:0::3:1" makes transforms[2] a child of
 * transforms[0] and transforms[3] a child of transforms[1], keeping local values.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SetParentTraigger : MonoBehaviour
{
    public Transform[] transforms;

    public void __SetParent(string data)
    { 
        var d = data.Split(new[] { "::" }, System.StringSplitOptions.RemoveEmptyEntries);
        foreach (var item in d)
        {
            var kvp = item.Split(new[] { ":" }, System.StringSplitOptions.RemoveEmptyEntries);
            int index;
            int.TryParse(kvp[0], out index);
            int parentIndex;
            int.TryParse(kvp[1], out parentIndex);

            transforms[index].SetParent(transforms[parentIndex], false);

        }
    }
}
