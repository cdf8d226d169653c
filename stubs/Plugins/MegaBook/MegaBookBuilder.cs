// Replaces the MegaBook plug-in (global namespace, as the original): a small working replacement, written from its callers in src/.
// No mesh is built: the book keeps its pages, their attached objects and textures, and turns its pages over time;
// an attached object is shown while its page faces up in the open book.
using System;
using System.Collections.Generic;
using UnityEngine;

public class MegaBookPageObject
{
    public GameObject obj;
}

public class MegaBookPage
{
    public List<MegaBookPageObject> objects = new List<MegaBookPageObject>();
}

public class MegaBookPageParams
{
    public Texture2D front;
    public Texture2D back;
}

/// <summary>
/// 3D 书：页面、页面贴图与翻页。page = 当前（翻动中的）页，NextPage / SetPage(非强制) 让它每帧朝目标页翻动。
/// </summary>
public class MegaBookBuilder : MonoBehaviour
{
    /// <summary>Seconds to turn one page.</summary>
    const float TurnTime = 0.5f;

    public int NumPages = 2;
    public bool rebuildmeshes;

    List<MegaBookPage> m_Pages;
    List<MegaBookPageParams> m_PageParams;
    float m_Page;
    float m_Target;

    public List<MegaBookPage> pages => m_Pages ??= new List<MegaBookPage>();
    public List<MegaBookPageParams> pageparams => m_PageParams ??= new List<MegaBookPageParams>();

    /// <summary>The page shown now; setting it jumps there at once.</summary>
    public float page
    {
        get => m_Page;
        set => m_Page = m_Target = value;
    }

    /// <summary>Makes NumPages pages (one attachable object each) and their params; existing ones are kept.</summary>
    public void BuildPageMeshes()
    {
        while (pages.Count < NumPages)
        {
            var p = new MegaBookPage();
            p.objects.Add(new MegaBookPageObject());
            pages.Add(p);
        }
        while (pageparams.Count < NumPages) pageparams.Add(new MegaBookPageParams());
    }

    /// <summary>Turns to the next page (at most NumPages).</summary>
    public void NextPage()
    {
        m_Target = Math.Min(NumPages, (int)m_Target + 1);
    }

    /// <summary>Turns to val; with force it is there at once.</summary>
    public void SetPage(float val, bool force)
    {
        m_Target = Math.Max(0, Math.Min(NumPages, val));
        if (force) m_Page = m_Target;
    }

    void Update()
    {
        if (rebuildmeshes)
        {
            rebuildmeshes = false;
            BuildPageMeshes();
        }
        float step = Time.deltaTime / TurnTime;
        m_Page = m_Target > m_Page ? Math.Min(m_Target, m_Page + step) : Math.Max(m_Target, m_Page - step);
        // 书打开时（0 < page < NumPages），朝上的页（左右两摞的顶页和翻动中的页）显示其挂件，其余隐藏。
        for (int i = 0; i < pages.Count; i++)
        {
            bool show = m_Page > 0 && m_Page < NumPages && m_Page - 2 < i && i < m_Page + 1;
            foreach (MegaBookPageObject o in pages[i].objects)
            {
                if (o.obj != null && o.obj.activeSelf != show) o.obj.SetActive(show);
            }
        }
    }
}
