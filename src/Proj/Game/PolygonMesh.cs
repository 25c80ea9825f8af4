/*
 * Turns a loop of vertices into a filled mesh on this object's MeshFilter. InitWithVertex copies
 * the points, moves the transform to the centre of their bounding box, stores them relative to it
 * and sizes m_indices. UpdateIndex then splits the polygon into triangles by repeatedly cutting
 * off a corner triangle that holds no other vertex, and UpdateVertex moves one point and
 * triangulates again. InitWithVertex must run before UpdateVertex or UpdateIndex, which rely on
 * the lists it fills.
 */
using System.Collections.Generic;
using Game.Base;
using UnityEngine;

namespace Game.Proj.Game
{
    [RequireComponent(typeof(MeshRenderer), typeof(MeshFilter))]
    public class PolygonMesh : MonoBehaviour
    {
        private Mesh m_polygonMesh;

        //按顶点索引构造多边形
        private List<Vector3> m_vertexs;
        /// <summary>
        /// An n-vertex polygon yields n-2 triangles, so InitWithVertex fills this with (n-2)*3
        /// zeros, 9 for a pentagon, and UpdateIndex overwrites them in order.
        /// </summary>
        private List<int> m_indices;

        void Start()
        {
            this.CreateMesh();
        }

        /// <summary>
        /// The mesh is created once, by Start or by the first InitWithVertex, so InitWithVertex may
        /// run before Start.
        /// </summary>
        private void CreateMesh()
        {
            if (this.m_polygonMesh == null)
            {
                this.m_polygonMesh = new Mesh();
                this.gameObject.GetComponent<MeshFilter>().mesh = this.m_polygonMesh;
            }
        }

        public bool InitWithVertex(List<Vector3> vertexs,int zOrder)
        {
            if(vertexs == null)
            {
                return false;
            }

            if(vertexs.Count<=0)
            {
                return false;
            }

            this.CreateMesh();
            this.m_polygonMesh.Clear();

            if(this.m_vertexs == null)
            {
                this.m_vertexs= new List<Vector3>();
            }
            this.m_vertexs.Clear();
            for(int i=0;i<vertexs.Count;i++)
            {
                this.m_vertexs.Add(vertexs[i]);
            }


            if(this.m_indices == null)
            {
                this.m_indices = new List<int>();
            }
            this.m_indices.Clear();
            int indicesSize = (this.m_vertexs.Count-2)*3;
            for(int i=0;i<indicesSize;i++)
            {
                this.m_indices.Add(0);
            }

            int vertexSize = vertexs.Count;
            if(vertexSize <= 0)
            {
                return false;
            }

            float fmin = vertexs[0].x;
            float fmax = vertexs[0].x;

            float sMin = vertexs[0].y;
            float sMax = vertexs[0].y;

            for(int i=0;i<vertexSize;i++)
            {
                fmin = fmin > vertexs[i].x?vertexs[i].x:fmin;
                fmax = fmax < vertexs[i].x?vertexs[i].x:fmax;

                sMin = sMin>vertexs[i].y?vertexs[i].y:sMin;
                sMax = sMax<vertexs[i].y?vertexs[i].y:sMax;
            }
            // Centre of the bounding box with z set to zOrder; for example (0,0), (4,0), (4,2)
            // give (2,1,zOrder) and are stored as (-2,-1), (2,-1), (2,1), each z reduced by
            // zOrder.
            Vector3 pos = new Vector3((fmin+fmax)*0.5f,(sMin+sMax)*0.5f,zOrder);
            this.transform.localPosition = pos;
            for(int i=0;i<vertexSize;i++)
            {
                this.m_vertexs[i]-=pos;
            }

            this.m_polygonMesh.vertices = this.m_vertexs.ToArray();

            this.UpdateIndex();
            return true;
        }

        /// <summary>
        /// newPos is in the parent's space like localPosition; only its x and y are made relative
        /// to the transform, and the stored z is the transform's local z. indexVec must be within
        /// the list from the last InitWithVertex, or the List indexer throws.
        /// </summary>
        public void UpdateVertex(int indexVec,Vector2 newPos)
        {
            Vector3 etransPos = this.transform.localPosition;
            etransPos.x = newPos.x-etransPos.x;
            etransPos.y = newPos.y-etransPos.y;
            this.m_vertexs[indexVec]=etransPos;
            if(this.m_polygonMesh)
            {
                // Clear removes the old triangles so they never refer to vertices being replaced;
                // UpdateIndex rebuilds them.
                this.m_polygonMesh.Clear();
                this.m_polygonMesh.vertices = this.m_vertexs.ToArray();

                this.UpdateIndex();
            }
        }

        /// <summary>
        /// Works on flat copies of the vertices plus a parallel list of their original numbers, so
        /// after corners are removed the indices written still refer to m_vertexs.
        /// </summary>
        public void UpdateIndex()
        {
            List<Vector3> vecList = new List<Vector3>();
            List<int> indices = new List<int>();
            
            for(int i=0;i<this.m_vertexs.Count;i++)
            {
                vecList.Add(new Vector2(this.m_vertexs[i].x,this.m_vertexs[i].y));
                indices.Add(i);
            }
            int co = 0;

            if(vecList.Count == 3 && indices.Count == 3)
            {
                int t1 = 0;
                int t2 = 1;
                int t3 = 2;
                // The three indices are passed by ref to CommonHelper.ChangePointToCW and written
                // in whatever order it leaves them.
                CommonHelper.ChangePointToCW(vecList[t1],vecList[t2],vecList[t3],ref t1,ref t2,ref t3);
                
                this.m_indices[co] = indices[t1];
                co++;
                this.m_indices[co] = indices[t2];
                co++;
                this.m_indices[co] = indices[t3];
                co++;
                this.m_polygonMesh.triangles = this.m_indices.ToArray();
                return;
            }

            // Start vertex: highest y, with ties going to the larger x; the turn direction
            // measured around it becomes the reference for the corners that may be cut.
            float maxY = -9999.0f;
            int n_pos = -1;
            for(int i=0;i<vecList.Count;i++)
            {
                if(maxY < vecList[i].y)
                {
                    maxY = vecList[i].y;
                    n_pos = i;
                }
                else if(maxY == vecList[i].y)
                {
                    if(vecList[i].x > vecList[n_pos].x)
                    {
                        n_pos = i;
                    }
                }
            }

            // Neighbours wrap around the loop: with 5 vertices and n_pos 0, iPre is 4 and iNext is
            // 1.
            int iPre = (n_pos -1 + vecList.Count)%vecList.Count;
            //y最大值的点
            int iCur = n_pos;
            int iNext = (n_pos +1 + vecList.Count)%vecList.Count;

            bool bIsCCW = CommonHelper.CorssLine(vecList[iPre],vecList[iCur],vecList[iNext]);
            List<Vector3> subTriangle = new List<Vector3>();
            int reCount = 0;
            while(vecList.Count > 0)
            {
                subTriangle.Clear();
                subTriangle.Add(vecList[iPre]);
                subTriangle.Add(vecList[iCur]);
                subTriangle.Add(vecList[iNext]);
                bool isSelected = false;
                // Only the Count-3 vertices outside the candidate triangle are tested, starting
                // just after iNext; any one found inside rejects the corner.
                for(int i=0;i<vecList.Count-3;i++)
                {
                    isSelected = CommonHelper.SelectAreaTest(subTriangle,vecList[(iNext+1+i)%vecList.Count]);
                    if(isSelected)
                    {
                        break;
                    }
                }
                if(isSelected == false)
                {
                    // The middle vertex is saved because ChangePointToCW may reorder the three
                    // indices, while the removal must hit the original corner.
                    int t=iCur;
                    CommonHelper.ChangePointToCW(vecList[iPre],vecList[iCur],vecList[iNext],ref iPre,ref iCur,ref iNext);
                    
                    this.m_indices[co] = indices[iPre];
                    co++;
                    this.m_indices[co] = indices[iCur];
                    co++;
                    this.m_indices[co] = indices[iNext];
                    co++;

                    vecList.RemoveAt(t);
                    indices.RemoveAt(t);
                    
                    // The three vertices left form the last triangle, which ends the loop.
                    if(vecList.Count == 3)
                    {
                        iPre = 0;
                        iCur = 1;
                        iNext = 2;
                        CommonHelper.ChangePointToCW(vecList[iPre],vecList[iCur],vecList[iNext],ref iPre,ref iCur,ref iNext);
                        
                        this.m_indices[co] = indices[iPre];
                        co++;
                        this.m_indices[co] = indices[iCur];
                        co++;
                        this.m_indices[co] = indices[iNext];
                        co++;
                        break;
                    }
                }

                // Starting with the opposite direction forces at least one step; iCur then
                // advances until a corner turning the same way as the reference is found, or more
                // than Count corners have been checked.
                bool isNextCCW = !bIsCCW;
                int testCheckCount = 0;
                while(bIsCCW != isNextCCW)                           //___结束条件为与原方向相同
                {
                    iCur ++;
                    iCur%= vecList.Count;
                    iPre = (iCur - 1 + vecList.Count)%vecList.Count;
                    iNext = (iCur + 1 + vecList.Count)%vecList.Count;
                    isNextCCW = CommonHelper.CorssLine(vecList[iPre],vecList[iCur],vecList[iNext]);
                    testCheckCount++;
                    if(testCheckCount>vecList.Count)
                    {
                        break;
                    }
                }

                reCount++;
                // Stops after more than 100 passes or when no such corner was found; whatever
                // indices were written, with any remaining slots still zero, become the triangles.
                if(reCount > 100 || bIsCCW!=isNextCCW)
                {
                    break;
                }
            }
            this.m_polygonMesh.triangles = this.m_indices.ToArray();
        }
    }
}
