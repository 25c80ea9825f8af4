/*
 * Provides static 2D geometry, colour and random helpers over Unity vectors; the geometry reads
 * only x and y. IsTripCrossTrip builds on the others. It uses findOnePointInArea and
 * findNearPointInLine to pick probe points a fixed step from a vertex, and SelectAreaTest for
 * ray-crossing point-in-polygon tests. It also uses Intersect with mult for segment tests, and
 * IsPointInLine for T-shaped touches. No state is shared between calls; the two static fields are
 * angle factors, and SetLineParam uses one of them. Many checks need coordinates that are
 * bit-equal, and RoundValue can snap values to a fixed number of decimals first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Base
{
    /// <summary>
    /// Holds only static methods and two static fields. Every result depends on the arguments
    /// alone, except GetRadomNumInTotal, which draws from UnityEngine.Random.
    /// </summary>
    public class CommonHelper
    {
        /// <summary>
        /// Multiplier 180/π that turns radians into degrees; SetLineParam applies it to the
        /// Mathf.Atan result. The field is public and not readonly, so any assignment elsewhere
        /// changes every later angle.
        /// </summary>
        public static float RADIANS_TO_DEGREES = 57.29578f;
        /// <summary>
        /// Multiplier π/180 that turns degrees into radians, the inverse of RADIANS_TO_DEGREES.
        /// </summary>
        public static float DEGREES_TO_RADIANS = 0.0174532924f;

        //p1和p2为两点（darw lile参数），返回角度angleb和缩放scaleX这两个参数
        public static void SetLineParam(Vector2 fromPos, Vector2 toPos, float lineLength, out float angleb, out float scaleX)
        {
            //设置线段的旋转角度
            float arc = 90;//初始值设为90度
            // Atan of the slope dy/dx only covers -90..90 degrees, so the sign of dx has to pick
            // the half-plane. A zero dx would divide by zero, so it goes to the else branch
            // instead.
            if ((toPos.x - fromPos.x) != 0)
            {
                // Negating gives a clockwise-positive angle, and angleb negates it again at the
                // end. For example, from (0,0) to (1,1): atan is 45, so arc is -45 and angleb is
                // 45.
                arc = -RADIANS_TO_DEGREES * Mathf.Atan((toPos.y - fromPos.y) / (toPos.x - fromPos.x));
                if (toPos.x < fromPos.x)
                {
                    // Atan cannot tell direction (1,1) from (-1,-1), so a leftward direction adds
                    // 180. For example, from (0,0) to (-1,0): arc becomes 180 and angleb -180.
                    arc = arc + 180;
                }
            }
            else
            {
                // A vertical segment pointing down gives arc 90 (angleb -90). Pointing up, or zero
                // length, gives arc 270 (angleb -270, the same direction as +90).
                if (toPos.y < fromPos.y)
                {
                    arc = 90;
                }
                else
                {
                    arc = 270;
                }
            }
            // The caller receives the angle with the sign flipped back, counter-clockwise positive
            // in y-up axes.
            angleb = -arc;
            //设置线段的长度
            float distance = Mathf.Sqrt(
                Mathf.Abs(toPos.x - fromPos.x) * Mathf.Abs(toPos.x - fromPos.x) +
                Mathf.Abs(toPos.y - fromPos.y) * Mathf.Abs(toPos.y - fromPos.y));
            // This is the stretch factor that makes a line of unscaled length lineLength span the
            // two points. From (0,0) to (3,4) with lineLength 2, distance is 5 and scaleX is 2.5;
            // the Abs calls do not change the squares.
            scaleX = distance / lineLength;
        }

        /// <summary>
        /// Tests whether segment aa-bb and segment cc-dd share a point, using x and y only. The
        /// first four checks reject pairs whose bounding boxes lie apart; the last two are the
        /// straddle test. The pair passes when cc and dd are not strictly on one side of line
        /// aa-bb, and aa and bb are not strictly on one side of cc-dd. So touching at an endpoint,
        /// or lying collinear and overlapping, counts as intersecting.
        /// </summary>
        static public bool Intersect(Vector3 aa, Vector3 bb, Vector3 cc, Vector3 dd)
        {
            // Comparing against -Mathf.Epsilon lets boxes that merely touch (difference 0) go on
            // to the straddle test.
            if (Mathf.Max(aa.x, bb.x) - Mathf.Min(cc.x, dd.x) < -Mathf.Epsilon)
            {
                return false;
            }
            if (Mathf.Max(aa.y, bb.y) - Mathf.Min(cc.y, dd.y) < -Mathf.Epsilon)
            {
                return false;
            }
            if (Mathf.Max(cc.x, dd.x) - Mathf.Min(aa.x, bb.x) < -Mathf.Epsilon)
            {
                return false;
            }
            if (Mathf.Max(cc.y, dd.y) - Mathf.Min(aa.y, bb.y) < -Mathf.Epsilon)
            {
                return false;
            }
            // mult(cc,bb,aa) is (cc-aa)×(bb-aa) and mult(bb,dd,aa) is (bb-aa)×(dd-aa). Their
            // product is negative only when cc and dd lie strictly on the same side of the line
            // through aa and bb. Example: aa(0,0), bb(2,2), cc(0,2), dd(2,0) gives -4 * -4 = 16,
            // so this check passes.
            if (CommonHelper.mult(cc, bb, aa) * CommonHelper.mult(bb, dd, aa) < -Mathf.Epsilon)
            {
                return false;
            }
            // The same side test with roles swapped: aa and bb against the line through cc and dd.
            if (CommonHelper.mult(aa, dd, cc) * CommonHelper.mult(dd, bb, cc) < -Mathf.Epsilon)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the signed z of the cross product (a-c)×(b-c). It is positive when b lies
        /// counter-clockwise from a around c in y-up axes, and zero when the three points are
        /// collinear. The value is computed in float, then widened to double.
        /// </summary>
        static public double mult(Vector3 a, Vector3 b, Vector3 c)
        {
            return (a.x - c.x) * (b.y - c.y) - (b.x - c.x) * (a.y - c.y);
        }



        /// <summary>
        /// Maps team 1..7 and a running index to a fixed RGB palette entry. Each team wraps the
        /// index by its own modulus (12, 11, 11, 11, 8, 21, 9) and turns a wrapped 0 into 1, so the
        /// usable indexes are 1..modulus-1. Example: team 1, colorIndex 12 → 0 → 1, colour
        /// (53,112,242)/255. Any other team leaves black. A negative index stays negative under C#
        /// %, matches no case, and also gives black.
        /// </summary>
        public static int GetTeamOrderColor(int team, int colorIndex, out Color colorValue)
        {
            // Color.black is (0,0,0,1). The channels are filled with 0-255 values and scaled to
            // 0..1 at the end, while alpha stays 1.
            Color color = Color.black;
            if (team == 1)
            {
                // Wraps into 0..11 and turns 0 into 1, so indexes cycle through cases 1..11; for
                // example 13 becomes 1.
                colorIndex = colorIndex % 12;
                if (colorIndex == 0)
                {
                    colorIndex = 1;
                }
                switch (colorIndex)
                {
                    case 1:
                        color.r = 53;
                        color.g = 112;
                        color.b = 242;
                        break;
                    case 2:
                        color.r = 214;
                        color.g = 0;
                        color.b = 55;
                        break;
                    case 3:
                        color.r = 44;
                        color.g = 154;
                        color.b = 66;
                        break;
                    case 4:
                        color.r = 185;
                        color.g = 29;
                        color.b = 151;
                        break;
                    case 5:
                        color.r = 255;
                        color.g = 96;
                        color.b = 0;
                        break;
                    case 6:
                        color.r = 118;
                        color.g = 134;
                        color.b = 147;
                        break;
                    case 7:
                        color.r = 111;
                        color.g = 51;
                        color.b = 50;
                        break;
                    case 8:
                        color.r = 171f;
                        color.g = 138f;
                        color.b = 0;
                        break;
                    case 9:
                        color.r = 38f;
                        color.g = 97f;
                        color.b = 65f;
                        break;
                    case 10:
                        color.r = 242f;
                        color.g = 53f;
                        color.b = 85;
                        break;
                    case 11:
                        color.r = 0;
                        color.g = 118f;
                        color.b = 169f;
                        break;
                }
            }
            else if (team == 2)
            {
                // Teams 2, 3 and 4 use modulo 11, cycling through cases 1..10; 11 wraps to 0 and
                // becomes 1, and 23 becomes 1.
                colorIndex = colorIndex % 11;
                if (colorIndex == 0)
                {
                    colorIndex = 1;
                }
                switch (colorIndex)
                {
                    case 1:
                        color.r = 250f;
                        color.g = 134f;
                        color.b = 97f;
                        break;
                    case 2:
                        color.r = 34f;
                        color.g = 215;
                        color.b = 148;
                        break;
                    case 3:
                        color.r = 254f;
                        color.g = 117f;
                        color.b = 187f;
                        break;
                    case 4:
                        color.r = 102f;
                        color.g = 164f;
                        color.b = 203f;
                        break;
                    case 5:
                        color.r = 255f;
                        color.g = 185f;
                        color.b = 103f;
                        break;
                    case 6:
                        color.r = 172f;
                        color.g = 228f;
                        color.b = 93f;
                        break;
                    case 7:
                        color.r = 241f;
                        color.g = 110f;
                        color.b = 80f;
                        break;
                    case 8:
                        color.r = 232f;
                        color.g = 184f;
                        color.b = 14f;
                        break;
                    case 9:
                        color.r = 162f;
                        color.g = 204f;
                        color.b = 102f;
                        break;
                    case 10:
                        color.r = 101f;
                        color.g = 204f;
                        color.b = 185f;
                        break;
                }
            }
            else if (team == 3)
            {
                // Same wrapping as team 2: cases 1..10.
                colorIndex = colorIndex % 11;
                if (colorIndex == 0)
                {
                    colorIndex = 1;
                }
                switch (colorIndex)
                {
                    case 1:
                        color.r = 85;
                        color.g = 193;
                        color.b = 233;
                        break;
                    case 2:
                        color.r = 237f;
                        color.g = 156f;
                        color.b = 173f;
                        break;
                    case 3:
                        color.r = 0;
                        color.g = 206f;
                        color.b = 125f;
                        break;
                    case 4:
                        color.r = 217f;
                        color.g = 60f;
                        color.b = 180f;
                        break;
                    case 5:
                        color.r = 255f;
                        color.g = 162f;
                        color.b = 105f;
                        break;
                    case 6:
                        color.r = 163f;
                        color.g = 213f;
                        color.b = 95f;
                        break;
                    case 7:
                        color.r = 170f;
                        color.g = 45f;
                        color.b = 42f;
                        break;
                    case 8:
                        color.r = 219f;
                        color.g = 170f;
                        color.b = 0;
                        break;
                    case 9:
                        color.r = 0;
                        color.g = 181;
                        color.b = 81;
                        break;
                    case 10:
                        color.r = 255;
                        color.g = 100;
                        color.b = 126;
                        break;

                }
            }
            else if (team == 4)
            {
                // Same wrapping as team 2: cases 1..10.
                colorIndex = colorIndex % 11;
                if (colorIndex == 0)
                {
                    colorIndex = 1;
                }
                switch (colorIndex)
                {
                    case 1:
                        color.r = 0;
                        color.g = 96f;
                        color.b = 156f;
                        break;
                    case 2:
                        color.r = 163;
                        color.g = 33;
                        color.b = 54;
                        break;
                    case 3:
                        color.r = 65f;
                        color.g = 105f;
                        color.b = 61f;
                        break;
                    case 4:
                        color.r = 135;
                        color.g = 0;
                        color.b = 100;
                        break;
                    case 5:
                        color.r = 220f;
                        color.g = 96;
                        color.b = 22;
                        break;
                    case 6:
                        color.r = 118;
                        color.g = 147;
                        color.b = 0;
                        break;
                    case 7:
                        color.r = 111;
                        color.g = 51;
                        color.b = 50;
                        break;
                    case 8:
                        color.r = 157;
                        color.g = 132;
                        color.b = 18;
                        break;
                    case 9:
                        color.r = 84;
                        color.g = 87;
                        color.b = 61;
                        break;
                    case 10:
                        color.r = 216;
                        color.g = 41f;
                        color.b = 47;
                        break;

                }
            }
            else if (team == 5)
            {
                // Modulo 8 gives a cycle of seven entries, cases 1..7.
                colorIndex = colorIndex % 8;
                if (colorIndex == 0)
                {
                    colorIndex = 1;
                }
                switch (colorIndex)
                {
                    case 1:
                        color.r = 53;
                        color.g = 112;
                        color.b = 242;
                        break;
                    case 2:
                        color.r = 214;
                        color.g = 0;
                        color.b = 55;
                        break;
                    case 3:
                        color.r = 44;
                        color.g = 154;
                        color.b = 66;
                        break;
                    case 4:
                        color.r = 185;
                        color.g = 29;
                        color.b = 151;
                        break;
                    case 5:
                        color.r = 255;
                        color.g = 96;
                        color.b = 0;
                        break;
                    case 6:
                        color.r = 118;
                        color.g = 147;
                        color.b = 0;
                        break;
                    case 7:
                        color.r = 171f;
                        color.g = 138f;
                        color.b = 0;
                        break;
                }
            }
            else if (team == 6)
            {
                // Modulo 21 gives the longest cycle, cases 1..20; for example 41 becomes 20.
                colorIndex = colorIndex % 21;
                if (colorIndex == 0)
                {
                    colorIndex = 1;
                }
                switch (colorIndex)
                {
                    case 1:
                        color.r = 10;
                        color.g = 163;
                        color.b = 68;
                        break;
                    case 2:
                        color.r = 0;
                        color.g = 206;
                        color.b = 125;
                        break;
                    case 3:
                        color.r = 163;
                        color.g = 213;
                        color.b = 95;
                        break;
                    case 4:
                        color.r = 120f;
                        color.g = 146f;
                        color.b = 98f;
                        break;
                    case 5:
                        color.r = 170f;
                        color.g = 45f;
                        color.b = 42f;
                        break;
                    case 6:
                        color.r = 174f;
                        color.g = 112f;
                        color.b = 0;
                        break;
                    case 7:
                        color.r = 219f;
                        color.g = 170f;
                        color.b = 0;
                        break;
                    case 8:
                        color.r = 255f;
                        color.g = 162f;
                        color.b = 105f;
                        break;
                    case 9:
                        color.r = 246f;
                        color.g = 52f;
                        color.b = 64f;
                        break;
                    case 10:
                        color.r = 255;
                        color.g = 100;
                        color.b = 126;
                        break;
                    case 11:
                        color.r = 217;
                        color.g = 60;
                        color.b = 180;
                        break;
                    case 12:
                        color.r = 237;
                        color.g = 156;
                        color.b = 173;
                        break;
                    case 13:
                        color.r = 141;
                        color.g = 75;
                        color.b = 187;
                        break;
                    case 14:
                        color.r = 148;
                        color.g = 124;
                        color.b = 227;
                        break;
                    case 15:
                        color.r = 204;
                        color.g = 164;
                        color.b = 227;
                        break;
                    case 16:
                        color.r = 60;
                        color.g = 60;
                        color.b = 60;
                        break;
                    case 17:
                        color.r = 100;
                        color.g = 100;
                        color.b = 100;
                        break;
                    case 18:
                        color.r = 190f;
                        color.g = 190f;
                        color.b = 190f;
                        break;
                    case 19:
                        color.r = 0;
                        color.g = 161f;
                        color.b = 224f;
                        break;
                    case 20:
                        color.r = 85;
                        color.g = 193;
                        color.b = 233;
                        break;
                }
            }
            else if (team == 7)
            {
                // Modulo 9 gives cases 1..8.
                colorIndex = colorIndex % 9;
                if (colorIndex == 0)
                {
                    colorIndex = 1;
                }
                switch (colorIndex)
                {
                    case 1:
                        color.r = 100;
                        color.g = 100;
                        color.b = 100;
                        break;
                    case 2:
                        color.r = 148;
                        color.g = 124;
                        color.b = 227;
                        break;
                    case 3:
                        color.r = 204;
                        color.g = 164;
                        color.b = 227;
                        break;
                    case 4:
                        color.r = 100;
                        color.g = 100;
                        color.b = 100;
                        break;
                    case 5:
                        color.r = 120f;
                        color.g = 146f;
                        color.b = 98f;
                        break;
                    case 6:
                        color.r = 0;
                        color.g = 206f;
                        color.b = 125f;
                        break;
                    case 7:
                        color.r = 160;
                        color.g = 160;
                        color.b = 160;
                        break;
                    case 8:
                        color.r = 0;
                        color.g = 161f;
                        color.b = 224f;
                        break;

                }
            }
            // Every palette entry is written on a 0..255 scale, so dividing by 255 yields Unity's
            // 0..1 channel range. For example, 242 becomes about 0.949, and the black default
            // stays 0.
            color.r /= 255.0f;
            color.g /= 255.0f;
            color.b /= 255.0f;

            colorValue = color;
            // Returns the wrapped index so the caller can keep its counter in step with the
            // palette. For a team outside 1..7 it is the input unchanged.
            return colorIndex;

        }

        /// <summary>
        /// 判断某点是否在某区域里 crossingNumber算法
        /// </summary>
        /// <param name="point">判断的点</param>
        /// <param name="checkRowCol">参与检测的地图区域节点</param>
        /// <returns></returns>
        public static bool SelectAreaTest(List<Vector3> areaInfos, Vector2 point, bool checkRowCol = false)
        {
            // areaInfos holds the polygon's vertices in order, closed from the last vertex back to
            // the first; only x and y are read. The result is true when a ray from point towards
            // +x crosses the edges an odd number of times.
            bool returnFlag = false;
            // An empty vertex list contains nothing.
            if (areaInfos.Count <= 0)
            {
                return returnFlag;
            }
            //首先进行图形的坐标最值比较，如果不满足范围要求直接跳过
            float minX = areaInfos[0].x;
            float maxX = areaInfos[0].x;
            float minY = areaInfos[0].y;
            float maxY = areaInfos[0].y;
            for (int index = 0; index < areaInfos.Count; index++)
            {
                minX = minX > areaInfos[index].x ? areaInfos[index].x : minX;
                maxX = maxX < areaInfos[index].x ? areaInfos[index].x : maxX;
                minY = minY > areaInfos[index].y ? areaInfos[index].y : minY;
                maxY = maxY < areaInfos[index].y ? areaInfos[index].y : maxY;
            }
            // A point outside the bounding box cannot be inside. A point lying exactly on the box
            // edge still goes on to the crossing count.
            if (point.x < minX || point.x > maxX || point.y < minY || point.y > maxY)
            {
                return returnFlag;
            }
            //从首个坐标位置开始进行与相邻点的连线左右侧数量统计
            int i;
            int j;
            float rowKKB;
            float colKKB;
            float rowKKD;
            float colKKD;
            // j trails i by one and starts at the last vertex, so each pass checks edge (j, i),
            // and the closing edge (last, first) is checked first.
            for (i = 0, j = areaInfos.Count - 1; i < areaInfos.Count; j = i++)
            {
                // An edge counts when its ends lie on opposite sides of the horizontal line
                // through point, and the crossing x lies right of point. The strict > places a
                // vertex at exactly point.y on one side only, and the && runs the division only
                // when the two y values differ. Square (0,0),(2,0),(2,2),(0,2) with point (1,1):
                // edge (0,2)-(0,0) meets at x 0 (not to the right), edge (2,0)-(2,2) at x 2, so
                // one crossing gives true.
                if (
                    (areaInfos[i].y > point.y)
                    != (areaInfos[j].y > point.y)
                    &&point.x < ((areaInfos[j].x - areaInfos[i].x) * (point.y - areaInfos[i].y) / (areaInfos[j].y - areaInfos[i].y) + areaInfos[i].x)
                    )
                {
                    // Logs once for every counted crossing.
                    Debug.Log("find cross......");
                    //按行列查找出交点的信息//需要检测待测点是否在边界上，如果是优先判定在区域中
                    if (checkRowCol)
                    {
                        // With checkRowCol, each counted crossing rescans every edge (n, m) to see
                        // whether point lies on it, and any hit ends the whole test with false.
                        // rowKKB/colKKB are point minus vertex m, and rowKKD/colKKD are the edge
                        // vector from m to n.
                        for (int m = 0, n = areaInfos.Count - 1; m < areaInfos.Count; n = m++)
                        {
                            rowKKB = point.x - areaInfos[m].x;
                            colKKB = point.y - areaInfos[m].y;
                            rowKKD = areaInfos[n].x - areaInfos[m].x;
                            colKKD = areaInfos[n].y - areaInfos[m].y;
                            // The branches, in order: a zero-length edge (two consecutive equal
                            // vertices) returns false whatever the point. A vertical edge with
                            // point at m's x, or a horizontal edge with point at m's y, matches
                            // when the offset along it is smaller in magnitude than the edge. A
                            // slanted edge matches on exact cross-product equality with a smaller
                            // |dx|. All checks use exact float equality, so a point off by
                            // rounding does not match.
                            if (rowKKD == 0f && colKKD == 0f)
                            {
                                //线段上的实际点为当前点
                                return false;
                            }
                            else if (rowKKD == 0f && colKKD != 0f && rowKKB == 0f && Mathf.Abs(colKKB) < Mathf.Abs(colKKD))
                            {
                                //线段上的实际点为当前点
                                return false;
                            }
                            else if (colKKD == 0f && rowKKD != 0f && colKKB == 0f && Mathf.Abs(rowKKB) < Mathf.Abs(rowKKD))
                            {
                                //线段上的实际点为当前点
                                return false;
                            }
                            else if (rowKKD != 0f && colKKD != 0f && Mathf.Abs(rowKKB) < Mathf.Abs(rowKKD) && rowKKB * colKKD == rowKKD * colKKB)
                            {
                                //线段上的实际点为当前点
                                return false;
                            }
                        }
                    }
                    // Each counted crossing flips the flag, so an odd count leaves it true.
                    returnFlag = !returnFlag;

                }
            }

            return returnFlag;
        }

        /// <summary>
        /// Returns true when the turn p0→p1→p2 is strictly counter-clockwise in y-up axes, using
        /// the cross product of (p1-p0) and (p2-p1). Straight or clockwise turns give false.
        /// Example: (0,0),(1,0),(1,1) gives 1*1 - 0*0 = 1, so true.
        /// </summary>
        public static bool CorssLine(Vector2 p0, Vector2 p1, Vector2 p2)
        {
            if ((p1.x - p0.x) * (p2.y - p1.y) - (p2.x - p1.x) * (p1.y - p0.y) > 0)
            {
                return true;
            }
            //牵引线有交叉，返回false
            return false;
        }

        /// <summary>
        /// k is (v2-v1)×(v3-v1), and a positive k means v1, v2, v3 run counter-clockwise in y-up
        /// axes. In that case index2 and index3 are swapped so the indexes read in clockwise order.
        /// The vectors are not touched, and a collinear triple (k = 0) keeps its order. Example:
        /// (0,0),(1,0),(0,1) gives k = 1, so indexes (a,b,c) become (a,c,b).
        /// </summary>
        public static void ChangePointToCW(Vector3 v1, Vector3 v2, Vector3 v3, ref int index1, ref int index2, ref int index3)
        {
            double k = (v2.x - v1.x) * (v3.y - v1.y) - (v2.y - v1.y) * (v3.x - v1.x);
            if (k > 0)
            {
                //交换位置顺序
                int tmp = index3;
                index3 = index2;
                index2 = tmp;
                // Logs only when a swap happens.
                Debug.Log("ChangePointToCW......");
            }
        }

        /// <summary>
        /// Compares two vertex lists regardless of order. Each area0 point must find exactly one
        /// area1 point within dist on both x and y, which is a square tolerance rather than a
        /// circle. With the default dist of 0, coordinates must be exactly equal.
        /// </summary>
        public static bool IsSameArea(List<Vector3> area0, List<Vector3> area1, float dist = 0)
        {
            if (area0.Count != area1.Count)
            {
                return false;
            }
            // checkInfo[i] becomes 1 once area0[i] has a partner. A second partner means area1
            // holds two points within tolerance of it, and the method returns false at once.
            List<int> checkInfo = new List<int>();
            for (int index = 0; index < area0.Count; index++)
            {
                checkInfo.Add(0);
            }

            for (int index0 = 0; index0 < area0.Count; index0++)
            {
                for (int index1 = 0; index1 < area1.Count; index1++)
                {
                    if (Mathf.Abs(area0[index0].x - area1[index1].x) <= dist &&
                        Mathf.Abs(area0[index0].y - area1[index1].y) <= dist)
                    {
                        if (checkInfo[index0] == 0)
                        {
                            checkInfo[index0] = 1;
                        }
                        else
                        {
                            return false;//区域中有多余点
                        }
                    }
                }
            }
            // Any area0 point still at 0 found no partner in area1.
            for (int index = 0; index < checkInfo.Count; index++)
            {
                if (checkInfo[index] == 0)
                {
                    return false;
                }
            }
            return true;
        }

        //检测两个区域是否有交叉点
        public static bool IsTripCrossTrip(List<Vector3> trip0, List<Vector3> trip1)
        {
            // trip0 and trip1 are vertex lists closed from last to first, and fewer than three
            // vertices on either side returns false. The method then tries, in order:
            // shared-vertex containment, a strict bounding-box overlap, edge-against-edge
            // crossings, and finally vertex-in-area tests.
            if (trip0.Count < 3 || trip1.Count < 3)
            {
                return false;
            }
            bool isCross = false;
            int l_s_index0;
            int l_e_index0;
            int l_s_index1;
            int l_e_index1;
            float kk_b0;
            float kk_d0;
            float kk_b1;
            float kk_d1;
            //首先判定构建的三角形区域内部是否存在有包含关系
            int vSize0 = trip0.Count;
            int vSize1 = trip1.Count;
            int checkCount = 0;
            // The smaller list is matched against the larger. checkCount counts every exact x/y
            // equal pair, so a vertex repeated in the other list adds more than once.
            if (vSize0 <= vSize1)
            {
                //首先找到v1中v0匹配的相同点\如果v1的相同点的数量与v0节点数量相同则可能某个区域被另外一个区域包含
                //进一步判断是否为完全重合
                checkCount = 0;
                for (int v0_index = 0; v0_index < vSize0; v0_index++)
                {
                    for (int v1_index = 0; v1_index < vSize1; v1_index++)
                    {
                        if (trip0[v0_index].x == trip1[v1_index].x
                            && trip0[v0_index].y == trip1[v1_index].y
                            )
                        {
                            checkCount++;
                        }
                    }
                }
                // Every vertex of the smaller area matched one in the larger. Equal sizes are
                // taken as the same area and count as overlap. Otherwise a probe near the smaller
                // area's top vertex is tested in the larger area with checkRowCol on, where a
                // probe on that area's border counts as outside.
                if (checkCount == vSize0)
                {
                    if (vSize0 == vSize1)
                    {
                        //待检测的棋盘就是当前的棋盘
                        return true;
                    }
                    Vector3 checkPoint;
                    findOnePointInArea(trip0, out checkPoint);
                    //采用另外一个区域中的非相同实点进行遍历，如果在另外一个区域中，说明有交叉，否则无交叉
                    if (SelectAreaTest(trip1, checkPoint, true))
                    {
                        return true;
                    }
                }
            }
            else
            {
                //首先找到v0中v1匹配的相同点\如果v0的相同点的数量与v1节点数量相同则可能某个区域被另外一个区域包含
                //进一步判断是否为完全重合
                checkCount = 0;
                for (int v1_index = 0; v1_index < vSize1; v1_index++)
                {
                    for (int v0_index = 0; v0_index < vSize0; v0_index++)
                    {
                        if (trip1[v1_index].x == trip0[v0_index].x
                            && trip1[v1_index].y == trip0[v0_index].y
                            )
                        {
                            checkCount++;
                        }
                    }
                }
                // Mirror of the branch above with trip1 as the smaller area.
                if (checkCount == vSize1)
                {
                    if (vSize0 == vSize1)
                    {
                        //待检测的棋盘就是当前的棋盘
                        return true;
                    }
                    Vector3 checkPoint;
                    findOnePointInArea(trip1, out checkPoint);
                    //采用另外一个区域中的非相同实点进行遍历，如果在另外一个区域中，说明有交叉，否则无交叉
                    if (SelectAreaTest(trip0, checkPoint, true))
                    {
                        return true;
                    }
                }
            }

            // Builds the bounding boxes of both areas. The test below uses strict <, so boxes that
            // only touch along a side or at a corner return false before any edge work.
            Vector2 minPoint0 = (Vector2)trip0[0];
            Vector2 maxPoint0 = (Vector2)trip0[0];
            for (int index = 1; index < vSize0; index++)
            {
                if (minPoint0.x > trip0[index].x)
                {
                    minPoint0.x = trip0[index].x;
                }
                if (minPoint0.y > trip0[index].y)
                {
                    minPoint0.y = trip0[index].y;
                }
                if (maxPoint0.x < trip0[index].x)
                {
                    maxPoint0.x = trip0[index].x;
                }
                if (maxPoint0.y < trip0[index].y)
                {
                    maxPoint0.y = trip0[index].y;
                }
            }
            Vector2 minPoint1 = (Vector2)trip1[0];
            Vector2 maxPoint1 = (Vector2)trip1[0];
            for (int index = 1; index < vSize1; index++)
            {
                if (minPoint1.x > trip1[index].x)
                {
                    minPoint1.x = trip1[index].x;
                }
                if (minPoint1.y > trip1[index].y)
                {
                    minPoint1.y = trip1[index].y;
                }
                if (maxPoint1.x < trip1[index].x)
                {
                    maxPoint1.x = trip1[index].x;
                }
                if (maxPoint1.y < trip1[index].y)
                {
                    maxPoint1.y = trip1[index].y;
                }
            }
            if (!(minPoint0.x < maxPoint1.x &&
                minPoint1.x < maxPoint0.x &&
                minPoint1.y < maxPoint0.y &&
                minPoint0.y < maxPoint1.y
                ))
            {
                return false;
            }

            // Checks every edge of trip0 against every edge of trip1. Edge k joins vertex k to
            // vertex k+1, and the % wraps the last edge back to vertex 0.
            for (int index0 = 0; index0 < vSize0; index0++)
            {
                for (int index1 = 0; index1 < vSize1; index1++)
                {
                    l_s_index0 = index0;
                    l_e_index0 = (index0 + 1) % vSize0;
                    l_s_index1 = index1;
                    l_e_index1 = (index1 + 1) % vSize1;
                    isCross = CommonHelper.Intersect(trip0[l_s_index0],
                        trip0[l_e_index0],
                        trip1[l_s_index1],
                        trip1[l_e_index1]);
                    if (isCross)
                    {
                        Debug.Log("liine[" + trip0[l_s_index0].x + "," + trip0[l_s_index0].y + "]_" +
                            "[" + trip0[l_e_index0].x + "," + trip0[l_e_index0].y + "]"
                            + " is cross line[" + trip1[l_s_index1].x + "," + trip1[l_s_index1].y + "]_" +
                                    "[" + trip1[l_e_index1].x + "," + trip1[l_e_index1].y + "]");
                        // Edges that share an endpoint with exactly equal coordinates are not
                        // counted as crossing.
                        if ((trip0[l_s_index0].x == trip1[l_s_index1].x
                            && trip0[l_s_index0].y == trip1[l_s_index1].y)
                            || (trip0[l_s_index0].x == trip1[l_e_index1].x
                            && trip0[l_s_index0].y == trip1[l_e_index1].y)
                            || (trip0[l_e_index0].x == trip1[l_s_index1].x
                            && trip0[l_e_index0].y == trip1[l_s_index1].y)
                            || (trip0[l_e_index0].x == trip1[l_e_index1].x
                            && trip0[l_e_index0].y == trip1[l_e_index1].y)
                            )
                        {
                            isCross = false;
                        }
                    }
                    if (isCross)
                    {
                        // These are the direction vectors of both edges. Two vertical edges, two
                        // horizontal edges, or two slanted edges with equal slope (kk_b0*kk_d1 ==
                        // kk_b1*kk_d0) are parallel. An Intersect hit between parallel edges can
                        // only be collinear overlap, so it is dropped.
                        kk_b0 = trip0[l_s_index0].x - trip0[l_e_index0].x;
                        kk_d0 = trip0[l_s_index0].y - trip0[l_e_index0].y;
                        kk_b1 = trip1[l_s_index1].x - trip1[l_e_index1].x;
                        kk_d1 = trip1[l_s_index1].y - trip1[l_e_index1].y;
                        if (kk_b0 == 0 && kk_d0 != 0 && kk_b1 == 0 && kk_d1 != 0)
                        {
                            isCross = false;
                        }
                        if (kk_b0 != 0 && kk_d0 == 0 && kk_b1 != 0 && kk_d1 == 0)
                        {
                            isCross = false;
                        }
                        if (kk_b0 * kk_d1 != 0 && kk_b0 * kk_d1 == kk_b1 * kk_d0)
                        {
                            isCross = false;
                        }
                    }

                    //添加专项的判断，检测跨单元的交点是否为真实的，由4坐标线的坐标值构成的交点判断
                    //如果一组参与交叉的两条线重合的有效节点数小于交叉点，说明，存在实质的交点
                    if (isCross)
                    {
                        // When an endpoint of one edge lies strictly inside the other edge (a
                        // T-shaped touch), the touch alone is not enough. A probe stepped from
                        // that endpoint towards its own edge's other end is tested in the other
                        // area, without checkRowCol. Only a probe inside keeps the crossing.
                        Vector3 noNearPoint;
                        if (IsPointInLine(trip0[l_s_index0], trip1[l_s_index1], trip1[l_e_index1]))
                        {
                            findNearPointInLine(trip0[l_s_index0], trip0[l_e_index0], out noNearPoint);
                            isCross = SelectAreaTest(trip1, noNearPoint);
                        }
                        else if (IsPointInLine(trip0[l_e_index0], trip1[l_s_index1], trip1[l_e_index1]))
                        {
                            findNearPointInLine(trip0[l_e_index0], trip0[l_s_index0], out noNearPoint);
                            isCross = SelectAreaTest(trip1, noNearPoint);
                        }
                        else if (IsPointInLine(trip1[l_s_index1], trip0[l_s_index0], trip0[l_e_index0]))
                        {
                            findNearPointInLine(trip1[l_s_index1], trip1[l_e_index1], out noNearPoint);
                            isCross = SelectAreaTest(trip0, noNearPoint);
                        }
                        else if (IsPointInLine(trip1[l_e_index1], trip0[l_s_index0], trip0[l_e_index0]))
                        {
                            findNearPointInLine(trip1[l_e_index1], trip1[l_s_index1], out noNearPoint);
                            isCross = SelectAreaTest(trip0, noNearPoint);
                        }
                    }
                    // The first confirmed crossing ends the search.
                    if (isCross)
                    {
                        return true;
                    }
                }
            }
            // No edges cross, so the areas are either apart or one lies wholly inside the other.
            // Every pass tests the same vertex trip0[0] inside trip1 with checkRowCol on,
            // returning true on the first hit.
            if (!isCross)
            {
                //在找到的参考点基础上进行点坐标测试，检测待测点是否在对立构建的区域中
                for (int index0 = 0; index0 < trip0.Count; index0++)
                {
                    for (int index1 = 0; index1 < trip1.Count; index1++)
                    {
                        isCross = SelectAreaTest(trip1, trip0[0], true);
                        if (isCross)
                        {
                            return true;
                        }
                    }
                }
            }
            // The same containment check the other way round: trip1[0] inside trip0.
            if (!isCross)
            {
                //在找到的参考点基础上进行点坐标测试，检测待测点是否在对立构建的区域中
                for (int index1 = 0; index1 < trip1.Count; index1++)
                {
                    for (int index0 = 0; index0 < trip0.Count; index0++)
                    {
                        isCross = SelectAreaTest(trip0, trip1[0], true);
                        if (isCross)
                        {
                            return true;
                        }

                    }
                }
            }

            // Reaching this line means no test found overlap, so the value is false.
            return isCross;


        }
        /// <summary>
        /// Builds a probe point near the area's highest vertex, where ties on y go to the larger x.
        /// It averages that vertex's two neighbours in list order, then steps from the vertex
        /// towards that midpoint with findNearPointInLine. Example: triangle (0,0),(4,0),(2,4)
        /// gives top (2,4), neighbours (4,0) and (0,0), midpoint (2,0), probe (2,3). An empty list
        /// fails at area[0].
        /// </summary>
        public static void findOnePointInArea(List<Vector3> area, out Vector3 findPoint)
        {
            Vector2 checkPoint = (Vector2)area[0];
            //首先寻找一个比较高的y值的坐标，注意边界处理
            int index = 0;
            int count = area.Count;
            for (int loop = 0; loop < count; loop++)
            {
                if (checkPoint.y < area[loop].y)
                {
                    checkPoint = (Vector2)area[loop];
                    index = loop;
                }
                else if (checkPoint.y == area[loop].y && area[loop].x > checkPoint.x)
                {
                    checkPoint = (Vector2)area[loop];
                    index = loop;
                }

            }
            // Adding count before % keeps index - 1 non-negative, so vertex 0 wraps to the last
            // vertex.
            Vector2 indexP0 = (Vector2)area[(index - 1 + count) % count];
            Vector2 indexP1 = (Vector2)area[(index + 1 + count) % count];
            Vector2 inAreapoint = new Vector2();
            inAreapoint.x = (indexP0.x + indexP1.x) * 0.5f;
            inAreapoint.y = (indexP0.y + indexP1.y) * 0.5f;
            findNearPointInLine(checkPoint, inAreapoint, out findPoint);
        }
        /// <summary>
        /// Moves one fixed step from pInLine towards pOther and returns the result with z = 0,
        /// because it passes through Vector2. Axis-aligned directions move 1 unit. Slanted
        /// directions move 2 units in x and 2*|dY/dX| in y, staying on the line through both
        /// points. Example: (0,0) towards (4,2) gives tempD 1 and result (2,1). The step does not
        /// stop at pOther, so a close pOther can be passed.
        /// </summary>
        public static void findNearPointInLine(Vector3 pInLine, Vector3 pOther, out Vector3 nearP)
        {
            Vector2 findP = (Vector2)pInLine;
            //首先找出当前点相邻格子处的为实际的线上点
            float dX = pOther.x - pInLine.x;
            float dY = pOther.y - pInLine.y;
            // When both points are equal, dX and dY are both 0. Both branches then take their else
            // side, and the result is pInLine minus (1,1).
            if (dX == 0)
            {
                //点不在同一列
                if (dY > 0)
                {
                    findP.y++;
                }
                else
                {
                    findP.y--;
                }
            }
            if (dY == 0)
            {
                //点不在同一行
                if (dX > 0)
                {
                    findP.x++;
                }
                else
                {
                    findP.x--;
                }
            }
            if (dX * dY != 0)
            {
                //点不在同一列
                float tempD = Mathf.Abs(2 * dY / dX);
                if (dX > 0)
                {
                    findP.x += 2;
                }
                else
                {
                    findP.x -= 2;
                }
                if (dY > 0)
                {
                    findP.y += tempD;
                }
                else
                {
                    findP.y -= tempD;
                }
            }
            nearP = (Vector3)findP;

        }

        /// <summary>
        /// Returns true when p is collinear with p1 and p2, meaning a cross product within
        /// Mathf.Approximately of zero, and p lies strictly between them on x or on y. The
        /// endpoints themselves give false. Example: p (1,1), p1 (0,0), p2 (2,2) has cross 0 and 0
        /// &lt; 1 &lt; 2 on x, so true; p = (0,0) gives false.
        /// </summary>
        public static bool IsPointInLine(Vector3 p, Vector3 p1, Vector3 p2)
        {
            if (Mathf.Approximately((p1.x - p.x) * (p2.y - p.y) - (p2.x - p.x) * (p1.y - p.y), 0))
            {
                // Checking either axis lets a vertical segment (all x equal) pass on y and a
                // horizontal one pass on x.
                if ((p.x - p1.x > Mathf.Epsilon && p2.x - p.x > Mathf.Epsilon)
                    || (p.x - p2.x > Mathf.Epsilon && p1.x - p.x > Mathf.Epsilon)
                    || (p.y - p1.y > Mathf.Epsilon && p2.y - p.y > Mathf.Epsilon)
                    || (p.y - p2.y > Mathf.Epsilon && p1.y - p.y > Mathf.Epsilon))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Rounds every component of every vector to roundCount decimals. Vector3 is a struct, so
        /// each element is copied out, changed and written back; changing only the copy would leave
        /// the list as it was. Math.Round works on double and by default rounds halves to even, so
        /// 2.5 with 0 decimals becomes 2. A roundCount outside 0..15 throws.
        /// </summary>
        public static void RoundValue(int roundCount, ref List<Vector3> vectors)
        {
            Vector3 vec;
            for (int index = 0; index < vectors.Count; index++)
            {
                vec = vectors[index];
                vec.x = (float)Math.Round(vec.x, roundCount);
                vec.y = (float)Math.Round(vec.y, roundCount);
                vec.z = (float)Math.Round(vec.z, roundCount);
                vectors[index] = vec;
            }
        }

        /// <summary>
        /// Applies the same rounding in place to one vector through ref.
        /// </summary>
        public static void RoundValue(int roundCount, ref Vector3 vec)
        {
            vec.x = (float)Math.Round(vec.x, roundCount);
            vec.y = (float)Math.Round(vec.y, roundCount);
            vec.z = (float)Math.Round(vec.z, roundCount);
        }

        /// <summary>
        /// Widens to Vector3 (z = 0) so the same Math.Round calls apply, and only x and y come
        /// back.
        /// </summary>
        public static void RoundValue(int roundCount, ref Vector2 vec)
        {
            Vector3 vec3 = (Vector3)vec;
            vec3.x = (float)Math.Round(vec3.x, roundCount);
            vec3.y = (float)Math.Round(vec3.y, roundCount);
            vec = (Vector2)vec3;
        }
        /// <summary>
        /// equal uses Mathf.Approximately, whose tolerance grows with the size of the values. The
        /// other cases compare the difference with Mathf.Epsilon, the smallest positive float, so
        /// they act as plain strict or non-strict comparisons. For 1 and 1, less is false and
        /// less_equal is true; for two very close values, equal and noequal can both be true. An
        /// unlisted compareType returns false.
        /// </summary>
        public static bool CompareValue(CompareType compareType, float value1, float value2)
        {
            bool resultVal = false;
            switch (compareType)
            {
                case CompareType.equal:
                    resultVal = Mathf.Approximately(value1, value2);
                    break;
                case CompareType.noequal:
                    resultVal = Mathf.Abs(value1 - value2) > Mathf.Epsilon;
                    break;
                case CompareType.less:
                    resultVal = (value1 - value2) < -Mathf.Epsilon;
                    break;
                case CompareType.less_equal:
                    resultVal = (value1 - value2) < Mathf.Epsilon;
                    break;
                case CompareType.big:
                    resultVal = (value1 - value2) > Mathf.Epsilon;
                    break;
                case CompareType.big_equal:
                    resultVal = (value1 - value2) > -Mathf.Epsilon;
                    break;
            }
            return resultVal;
        }

        /// <summary>
        /// 获取数组中n个随机数，并返回在数组中
        /// </summary>
        /// <param name="totalCnt"></param>
        /// <param name="getCnt"></param>
        /// <returns></returns>
        static public void GetRadomNumInTotal(int totalCnt, int getCnt, out List<int> getInfo)
        {

            // randNum holds labels 1..getCnt in its first slots and 0 in the rest, and getInfo
            // starts as 1..getCnt only to get its length. If getCnt exceeds totalCnt, only
            // totalCnt labels are made, and totalCnt 0 leaves both lists empty.
            List<int> randNum = new List<int>();
            getInfo = new List<int>();
            for (int index = 0; index < totalCnt; index++)
            {
                if (index < getCnt)
                {
                    randNum.Add(index + 1);
                    getInfo.Add(index + 1);
                }
                else
                {
                    randNum.Add(0);
                }

            }
            int radIndex;
            // Each slot is swapped with a randomly chosen slot, so the labels end up at random
            // positions.
            for (int index = 0; index < totalCnt; index++)
            {
                // Random.value can return 1, which would index one past the end, so that case is
                // sent to the middle slot.
                radIndex = Mathf.FloorToInt(UnityEngine.Random.value * totalCnt);
                if (radIndex >= totalCnt)
                {
                    radIndex = Mathf.FloorToInt(totalCnt * 0.5f);
                }
                int temp = randNum[radIndex];
                randNum[radIndex] = randNum[index];
                randNum[index] = temp;
            }
            // getInfo[k-1] receives the 1-based slot where label k landed, so the output is getCnt
            // distinct positions in 1..totalCnt. Example: totalCnt 5, getCnt 2, start [1,2,0,0,0];
            // after shuffling to [0,2,0,1,0], getInfo is [4,2].
            for (int index = 0; index < totalCnt; index++)
            {
                if (randNum[index] > 0)
                {
                    getInfo[randNum[index] - 1] = index + 1;
                }

            }
        }


    }
}
