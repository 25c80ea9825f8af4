/*
 * Shows an integer, or a list of single values, as a row of UI Image children, one per digit. Each
 * value is inserted into m_texPath with string.Format to name its sprite, loaded through
 * ResManager and cached per value in m_texMap. Child objects are created only when more are needed
 * and are reused afterwards; each SetNum hides them all, then SetNumPos positions and shows just
 * the ones in use according to m_align and the column width. Start prefers a non-empty m_numList
 * over m_num.
 */
using System.Collections.Generic;
using Game.Proj.Manager;
using Game.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Proj.Game
{
    public class NumImage : MonoBehaviour
    {
        //加载纹理路径(10以内数字)
        public string m_texPath = "";
        //".../" + number.png
        public string m_fuHaoPath = "";
        public bool m_useTexColDist = false;
        //0- left 1- left right 2- right
        public int m_align = 1;
        //列宽
        public float m_coldist = 0.3f;
        //编辑模式所显示的数字
        public int m_num = 0;
        public List<int> m_numList = null;
        public int m_zOrder = 0;
        //数字缓存容器
        private Dictionary<int,Sprite> m_texMap = null;
        //数字精灵
        private List<GameObject> m_numSpt = null;
        //数字符号
        private GameObject m_fuhao = null;

        public Color m_color = Color.white;
        public float m_numScale = 1.0f;
        public bool m_canTouch = false;

        public bool m_startHide = false;

        void Awake()
        {
            // Any value set in the inspector is overwritten here, so only SetParam can turn on the
            // texture-based column width.
            this.m_useTexColDist = false;
            this.m_fuhao = null;
            this.m_texMap = new Dictionary<int, Sprite>();
            this.m_numSpt = new List<GameObject>();
        }

        void Start()
        {
            if(this.m_numList!=null)
            {
                if(this.m_numList.Count>0)
                {
                    this.SetNum(this.m_numList);
                }
                else
                {
                    this.SetNum(this.m_num);
                }
            }
            else
            {
                this.SetNum(this.m_num);
            }
            if(this.m_fuHaoPath.Length>0)
            {
                this.SetFuHao(this.m_fuHaoPath);
            }

            if(this.m_startHide)
            {
                this.HideSpt();
            }
        }
        //参数设置
        public void SetParam(string texPath,int align,float coldist,bool useTexColDist)
        {
            this.m_texPath = texPath;
            this.m_align = align;
            this.m_coldist = coldist;
            this.m_useTexColDist = useTexColDist;
        }

        public void SetFuHao(string texPath)
        {
        }
        //设置数字
        public void SetNum(int num)
        {
            this.m_num = num;
            List<int> intValue = new List<int>();
            int ivnum = Mathf.Abs(num);
            if(ivnum == 0)
            {
                intValue.Add(ivnum);
            }
            while(ivnum>0)
            {
                int digit = ivnum%10;
                ivnum/=10;
                intValue.Add(digit);
            }
            // The pool only grows; hiding everything first keeps the extra children of a longer
            // earlier number out of view, since SetNumPos shows only the first count.
            this.PrepareSpt(intValue.Count);
            this.HideSpt();
            string abName = "commonres";
            if(!ApplicationManager.instance.loadFromAb)
            {
                abName = "Assets/A_Common/Res/";
            }
            // Appends the extension only when the path has no dot anywhere and stores the result,
            // so later calls do not append again; "digit_{0}" becomes "digit_{0}.png" and then
            // "digit_7.png" for 7.
            if(this.m_texPath.IndexOf(".") < 0)
            {
                this.m_texPath += ".png";
            }
            for(int i=0;i<intValue.Count && i < this.m_numSpt.Count;i++)
            {
                Sprite spt = null;
                this.m_texMap.TryGetValue(intValue[i],out spt);
                // Failed loads are not cached and are retried on the next call, and on failure the
                // image keeps whatever sprite it already had.
                if(spt == null)
                {
                    string numTexturePath = string.Format(m_texPath,intValue[i]);
                    spt = ResManager.GetInstance().LoadRes<Sprite>(numTexturePath,abName);
                    if(spt)
                    {
                        this.m_texMap.Add(intValue[i],spt);
                    }
                }
                if(spt)
                {
                    this.m_numSpt[i].GetComponent<Image>().sprite = spt;
                    this.m_numSpt[i].GetComponent<Image>().color = this.m_color;
                    // SetNativeSize sizes the image to the sprite's pixels before m_numScale is
                    // applied as a scale.
                    this.m_numSpt[i].GetComponent<Image>().SetNativeSize();
                    this.m_numSpt[i].GetComponent<Image>().transform.localScale = new Vector3(this.m_numScale,this.m_numScale,1);
                    this.m_numSpt[i].GetComponent<Image>().raycastTarget = this.m_canTouch;
                }
            }
            this.SetNumPos(intValue.Count);
        }
        //设置数字
        public void SetNum(List<int> numList)
        {
            this.m_numList = new List<int>(numList);
            this.PrepareSpt(this.m_numList.Count);
            this.HideSpt();
            string abName = "commonres";
            if(!ApplicationManager.instance.loadFromAb)
            {
                abName = "Assets/A_Common/Res/";
            }
            if(this.m_texPath.IndexOf(".") < 0)
            {
                this.m_texPath += ".png";
            }
            for(int i=0;i<this.m_numList.Count && i < this.m_numSpt.Count;i++)
            {
                Sprite spt = null;
                this.m_texMap.TryGetValue(this.m_numList[i],out spt);
                if(spt == null)
                {
                    string numTexturePath = string.Format(m_texPath,this.m_numList[i]);
                    spt = ResManager.GetInstance().LoadRes<Sprite>(numTexturePath,abName);
                    if(spt)
                    {
                        this.m_texMap.Add(this.m_numList[i],spt);
                    }
                }
                if(spt)
                {
                    this.m_numSpt[i].GetComponent<Image>().sprite = spt;
                    this.m_numSpt[i].GetComponent<Image>().color = this.m_color;
                    this.m_numSpt[i].GetComponent<Image>().SetNativeSize();
                    this.m_numSpt[i].GetComponent<Image>().transform.localScale = new Vector3(this.m_numScale,this.m_numScale,1);
                }
            }
            this.SetNumPos(this.m_numList.Count);
        }

        /// <summary>
        /// Channels are given from 0 to 255 and stored as the colour's 0 to 1 floats.
        /// </summary>
        public void SetColor(int cr,int cg,int cb)
        {
            // Alpha is left as it was, and the colour goes to every pooled image, hidden ones
            // included; for example 255, 128, 0 gives 1, about 0.502 and 0.
            this.m_color.r = cr/255f;
            this.m_color.g = cg/255f;
            this.m_color.b = cb/255f;
            for(int i=0;i<this.m_numSpt.Count;i++)
            {
                this.m_numSpt[i].GetComponent<Image>().color = this.m_color;
            }
        }

        //准备数字精灵
        private void PrepareSpt(int sptCount)
        {
            // New children are parented without keeping their world position, placed at z -1 and
            // given the current scale; existing ones are left as they are.
            if(this.m_numSpt.Count < sptCount)
            {
                for(int i=this.m_numSpt.Count;i<sptCount;++i)
                {
                    GameObject numObj = new GameObject("num"+i.ToString());
                    numObj.AddComponent<Image>();
                    numObj.transform.SetParent(this.transform,false);
                    Vector3 vpos = Vector3.zero;
                    vpos.z = -1;
                    numObj.transform.localPosition = vpos;
                    numObj.transform.localScale = new Vector3(this.m_numScale,this.m_numScale,1);
                    this.m_numSpt.Add(numObj);
                }
            }
        }
        //隐藏数字精灵
        public void HideSpt()
        {
            for(int i=0;i<this.m_numSpt.Count;++i)
            {
                this.m_numSpt[i].SetActive(false);
            }
        }
        //设置数字块位置
        private void SetNumPos(int size)
        {
            // With m_useTexColDist the column width is the first image's sprite width in pixels,
            // replacing m_coldist.
            if(this.m_numSpt.Count <= 0)
            {
                return;
            }
            float coldist = this.m_coldist;
            if(this.m_useTexColDist)
            {
                //texture固有列宽使用
                coldist = this.m_numSpt[0].GetComponent<Image>().sprite.rect.width;
            }
            // dist is the x of the leftmost slot. Align 0 puts the row's left edge at 0, align 2
            // puts its right edge at 0, and align 1 centres it: with 3 digits and width 0.3, dist
            // is -0.3 and the digits sit at 0.3, 0 and -0.3; with 2 digits they sit at 0.15 and
            // -0.15. Any other align leaves dist at 0.
            float dist = 0.0f;
            if(this.m_align == 0)
            {
                dist = coldist*0.5f;
            }
            else if(this.m_align == 1)
            {
                if(size%2 == 0)
                {
                    dist = -coldist*(size/2-0.5f);
                }
                else if(size % 2 == 1)
                {
                    dist = -coldist*((size-1)/2);
                }
            }
            else if(this.m_align == 2)
            {
                dist = -coldist*(size-1)-coldist*0.5f;
            }
            for(int i=0;i<size && i<this.m_numSpt.Count;i++)
            {
                GameObject numObj = this.m_numSpt[i];
                Vector3 cpos = numObj.transform.localPosition;
                // Slot i goes size-1-i columns right of dist, so index 0 ends up rightmost.
                cpos.x = dist+coldist*(size-1-i);
                numObj.transform.localPosition = cpos;

                numObj.SetActive(true);
            }

            if(this.m_fuhao)
            {
                this.m_fuhao.SetActive(false);
            }
            // The sign object, when present, shows only for a negative m_num and sits one column
            // left of the leftmost digit.
            if(this.m_num<0 && this.m_fuhao)
            {
                this.m_fuhao.SetActive(true);
                Vector3 cpos = this.m_fuhao.transform.localPosition;
                cpos.x = dist-coldist;
                this.m_fuhao.transform.localPosition = cpos;
            }
        }
    }
}
