/*
 * Integer 2D vector value type with component-wise addition and subtraction and value equality.
 */
using UnityEngine;

public struct VectorInt2
{
    public VectorInt2(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public int x { get; set; }
    public int y { get; set; }

    public override string ToString()
    {
        return string.Format("[VectorInt2: x={0}, y={1}]", x, y);
    }

    public override int GetHashCode()
    {
        // Hashes the text "x_y", so (3, -1) hashes "3_-1" and equal vectors always hash alike.
        return (x + "_" + y).GetHashCode();
    }

    public override bool Equals(object obj)
    {
        // Any object that is not a VectorInt2, including null, compares unequal.
        if (obj is VectorInt2)
        {
            VectorInt2 other = (VectorInt2)obj;
            return other.x == x && other.y == y;
        }

        return false;
    }

    public static VectorInt2 operator +(VectorInt2 v1, VectorInt2 v2)
    {
        return new VectorInt2(v1.x + v2.x, v1.y + v2.y);
    }

    public static VectorInt2 operator -(VectorInt2 v1, VectorInt2 v2)
    {
        return new VectorInt2(v1.x - v2.x, v1.y - v2.y);
    }

    public static bool operator ==(VectorInt2 v1, VectorInt2 v2)
    {
        // Same test as Equals, but taking two VectorInt2 values directly with no type check or
        // cast.
        return v1.x == v2.x && v1.y == v2.y;
    }

    /// <Summary>
    /// 查询两个VectorInt2是否不相等
    /// 如果两者的X或Y值不相等返回true，否者返回false
    /// </Summary>
    public static bool operator !=(VectorInt2 v1, VectorInt2 v2)
    {
        return !(v1 == v2);
    }
}
