/*
 * Static helpers for UI GameObjects. They get or add components, find the root canvas or a
 * descendant by name, and reparent with an optional transform reset and layer copy. They also read
 * or rewrite the sortingOrder of Canvas and IRenderOrder components in a subtree, and add a
 * full-size background Image. The depth helpers borrow their working lists from ListPool and push
 * them back before returning. AddBgColliderToTarget chains the other helpers: it searches by name,
 * picks a canvas by order, attaches a child and stretches it with FillInCanvas.
 */
using System;
using System.Collections.Generic;
using Game.ObjPool;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI.Core
{
    public static class UITools
    {
        /// <summary>
        /// This name both creates the background node and detects an existing one. Changing it
        /// means older backgrounds are no longer found and a second one gets added.
        /// </summary>
        private const string BgColliderName = "_WindowBg";

        /// <summary>
        /// 为GameObject添加组件。如果已有该Component,则直接返回.
        /// </summary>
        /// <returns>The component.</returns>
        public static T GetOrAddComponent<T>(GameObject go) where T : Component
        {
            if (go != null)
            {
                // When several components of the type exist, GetComponent returns the first; a new
                // one is added only when none exists.
                T t = go.GetComponent<T>();
                if (t == null)
                {
                    t = go.AddComponent<T>();
                }
                return t;
            }

            return null;
        }

        /// <summary>
        /// 为GameObject组件添加组件。如果已有该Component,则直接返回.
        /// </summary>
        /// <returns>The component.</returns>
        public static Component GetOrAddComponent(GameObject go, Type type)
        {
            if (go != null)
            {
                Component t = go.GetComponent(type);
                if (t == null)
                {
                    t = go.AddComponent(type);
                }
                return t;
            }

            return null;
        }

        /// <summary>
        /// 寻找UI界面的根节点
        /// </summary>
        public static Transform FindUIRoot(GameObject target)
        {
            if (target != null)
            {
                Canvas canvas = target.GetComponentInParent<Canvas>();
                if (canvas != null)
                {
                    // For a nested canvas the rootCanvas is returned; a canvas that is already the
                    // root returns itself.
                    return canvas.isRootCanvas ? canvas.transform : canvas.rootCanvas.transform;
                }
            }
            return null;
        }

        /// <summary>
        /// 递归查找子节点（效率低）
        /// </summary>
        public static Transform FindDeepChild(GameObject target, string childName)
        {
            Transform ret = null;
            if (target != null && !string.IsNullOrEmpty(childName))
            {
                // Transform.Find checks direct children only, by name or by a '/' path. When that
                // fails, the search recurses depth-first through each child in order. Each level
                // checks its direct children before going deeper.
                ret = target.transform.Find(childName);
                if (ret == null)
                {
                    // Example: with target/A/X and target/B/X, the X under A is returned, since A
                    // is searched fully before B.
                    foreach (Transform ts in target.transform)
                    {
                        ret = FindDeepChild(ts.gameObject, childName);
                        if (ret != null)
                        {
                            return ret;
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// 在子节点中递归查找子节点（效率低）
        /// </summary>
        public static T FindDeepChild<T>(GameObject target, string childName) where T : Component
        {
            Transform ret = FindDeepChild(target, childName);
            // The result is null both when no node has the name and when the found node lacks a T
            // component.
            return ret != null ? ret.GetComponent<T>() : null;
        }

        /// <summary>
        /// 添加子节点
        /// </summary>
        public static void AddChildToTarget(Transform target, Transform child, bool resetPosition = false, bool setLayerFromParent = false)
        {
            if (target != null && child != null)
            {
                // worldPositionStays is false, so the child keeps its local position, rotation and
                // scale, now relative to the new parent.
                child.SetParent(target, false);
                if (resetPosition)
                {
                    // Resetting also sets scale to one and rotation to identity, not only the
                    // position.
                    child.localScale = Vector3.one;
                    child.localPosition = Vector3.zero;
                    child.localRotation = Quaternion.identity;
                }

                if (setLayerFromParent)
                {
                    SetLayer(child, target.gameObject.layer);
                }
            }
        }

        public static void SetLayer(Transform target, string layerName)
        {
            if (!string.IsNullOrEmpty(layerName))
            {
                // The name is resolved with LayerMask.NameToLayer and then applied to the whole
                // subtree.
                SetLayer(target, LayerMask.NameToLayer(layerName));
            }
        }

        public static void SetLayer(Transform target, int layer)
        {
            if (target != null)
            {
                if (target.gameObject.layer != layer)
                {
                    target.gameObject.layer = layer;
                }

                // Children are always visited, even when this node already has the layer, so the
                // whole subtree ends up on the layer.
                for (int i = 0, imax = target.childCount; i < imax; ++i)
                {
                    SetLayer(target.GetChild(i), layer);
                }
            }
        }

        /// <summary>
        /// 获取指定节点下的子节点中，Canvas的最大/最小层级物体
        /// </summary>
        /// <returns>The panel depth max min.</returns>
        public static GameObject GetPanelDepthMaxMin(GameObject target, bool isMax, bool includeInactive = true)
        {
            // The pooled list is pushed back at the end. The caller gets only a GameObject and
            // never sees the list.
            var panelList = ListPool<Canvas>.Pop();
            GetSortedPanel(target, includeInactive, ref panelList);

            GameObject ret = null;
            if (panelList.Count > 0)
            {
                // GetSortedPanel sorts by ascending sortingOrder, so the last entry is the maximum
                // and the first is the minimum. Example: orders 5, 0, 3 sort to 0, 3, 5; isMax
                // returns the canvas with 5, otherwise the one with 0.
                if (isMax)
                {
                    ret = panelList[panelList.Count - 1].gameObject;
                }
                else
                {
                    ret = panelList[0].gameObject;
                }
            }

            ListPool<Canvas>.Push(panelList);
            return ret;
        }

        /// <summary>
        /// 获取指定节点下的子节点中，Canvas的层级
        /// </summary>
        private static void GetSortedPanel(GameObject target, bool includeInactive, ref List<Canvas> panelList)
        {
            if (target != null)
            {
                // GetComponentsInChildren includes the target itself, so a Canvas on the target is
                // counted.
                target.GetComponentsInChildren(includeInactive, panelList);
                if (panelList.Count > 0)
                {
                    panelList.Sort((Canvas x, Canvas y) => { return x.sortingOrder - y.sortingOrder; });
                }
            }
        }

        /// <summary>
        /// 排序子节点中的Canvas和IRenderOrder
        /// </summary>
        private static void GetRenderOrderObj(GameObject target, bool includeInactive, bool sort, ref List<Canvas> panelList, ref List<IRenderOrder> renderOrderList)
        {
            if (target != null)
            {
                // Both lists are filled from the same subtree. With sort false they stay in
                // hierarchy order.
                target.GetComponentsInChildren(includeInactive, panelList);
                target.GetComponentsInChildren(includeInactive, renderOrderList);

                if (sort)
                {
                    if (panelList.Count > 0)
                    {
                        panelList.Sort((Canvas x, Canvas y) => { return x.sortingOrder - y.sortingOrder; });
                    }

                    if (renderOrderList.Count > 0)
                    {
                        renderOrderList.Sort((IRenderOrder x, IRenderOrder y) => { return x.sortingOrder - y.sortingOrder; });
                    }
                }
            }
        }

        /// <summary>
        /// 设置子节点最小的Canvas或者IRenderOrder层级值
        /// 这里有可能会污染目标节点中的Canvas, 所以慎用
        /// </summary>
        public static void SetTargetMinPanelDepth(GameObject target, int minDepth)
        {
            var panelList = ListPool<Canvas>.Pop();
            var renderOrderList = ListPool<IRenderOrder>.Pop();
            // Sorting is skipped here because the two lists are merged and sorted together below.
            GetRenderOrderObj(target, true, false, ref panelList, ref renderOrderList);

            var resetOrderList = ListPool<object>.Pop();
            for (int i = 0, imax = panelList.Count; i < imax; i++)
            {
                resetOrderList.Add(panelList[i]);
            }

            for (int i = 0, imax = renderOrderList.Count; i < imax; i++)
            {
                resetOrderList.Add(renderOrderList[i]);
            }
            // Canvas and IRenderOrder entries are merged into one list of objects. They are
            // ordered by their current sortingOrder, whichever of the two types each entry is.
            resetOrderList.Sort((object x, object y) => { return (x is Canvas ? ((Canvas)x).sortingOrder : ((IRenderOrder)x).sortingOrder) - (y is Canvas ? ((Canvas)y).sortingOrder : ((IRenderOrder)y).sortingOrder); });

            if (resetOrderList.Count > 0)
            {
                // Orders are rewritten as consecutive numbers from minDepth, keeping the relative
                // order. Example: orders 10, 4 and 7 with minDepth 100 become 102, 100 and 101.
                // Gaps and ties collapse into a run of consecutive values.
                for (int i = 0, imax = resetOrderList.Count; i < imax; i++)
                {
                    object obj = resetOrderList[i];
                    if (obj is Canvas)
                    {
                        ((Canvas)obj).sortingOrder = minDepth + i;
                    }
                    else if (obj is IRenderOrder)
                    {
                        ((IRenderOrder)obj).sortingOrder = minDepth + i;
                    }
                }
            }

            // All three borrowed lists go back to their pools, which clear them.
            ListPool<Canvas>.Push(panelList);
            ListPool<IRenderOrder>.Push(renderOrderList);
            ListPool<object>.Push(resetOrderList);
        }

        /// <summary>
        /// 获取目标节点中层级最大值
        /// </summary>
        public static int GetTargetMaxPanelDepth(GameObject obj, bool includeInactive)
        {
            var panelList = ListPool<Canvas>.Pop();
            var renderOrderList = ListPool<IRenderOrder>.Pop();
            GetRenderOrderObj(obj, includeInactive, true, ref panelList, ref renderOrderList);

            // -1 stands for "none found". A result of -1 means the subtree has neither a Canvas
            // nor an IRenderOrder.
            int canvasMaxOrder = -1;
            int renderOrderMaxOrder = -1;

            if (panelList.Count > 0)
            {
                canvasMaxOrder = panelList[panelList.Count - 1].sortingOrder;
            }

            if (renderOrderList.Count > 0)
            {
                renderOrderMaxOrder = renderOrderList[renderOrderList.Count - 1].sortingOrder;
            }

            ListPool<Canvas>.Push(panelList);
            ListPool<IRenderOrder>.Push(renderOrderList);
            // The larger of the two maxima is returned. Example: the highest canvas is at 8 and
            // the highest IRenderOrder at 12, giving 12.
            return Mathf.Max(canvasMaxOrder, renderOrderMaxOrder);
        }

        /// <summary>
        /// 填充Canvas
        /// </summary>
        public static void FillInCanvas(RectTransform t)
        {
            if (t != null)
            {
                //设置位置
                t.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, 0);
                t.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, 0);
                // The two inset calls zero the size and anchored position on X and Y. Stretching
                // the anchors to 0..1 then makes the rect cover the parent exactly.
                t.anchorMin = Vector2.zero;
                t.anchorMax = Vector2.one;
            }
        }

        /// <summary>
        /// 给目标节点添加碰撞面板
        /// </summary>
        /// <param name="target"></param>
        /// <param name="isTransparent"></param>
        /// <param name="isNew">返回是否是新建的</param>
        /// <returns></returns>
        public static GameObject AddBgColliderToTarget(GameObject target, bool isTransparent, out bool isNew, float alpha)
        {
            isNew = false;
            if (target == null)
            {
                return null;
            }

            // An existing background is returned as it is, and isNew stays false.
            Transform wndBg = FindDeepChild(target, BgColliderName);
            if (wndBg != null)
            {
                return wndBg.gameObject;
            }

            // isMax is false, so this picks the Canvas with the lowest sortingOrder in the
            // subtree.
            GameObject maxCanvasObj = GetPanelDepthMaxMin(target, false, true);
            if (maxCanvasObj == null)
            {
                // With no Canvas in the subtree, the background is attached to the target itself.
                maxCanvasObj = target;
            }

            GameObject newObj = new GameObject(BgColliderName);
            // The transform is reset and the parent's layer is copied onto the new node.
            AddChildToTarget(maxCanvasObj.transform, newObj.transform, true, true);
            // As first sibling it draws beneath the other children of the same canvas.
            newObj.transform.SetAsFirstSibling();

            Graphic graphic = newObj.AddComponent<Image>();
            // alpha is used only when isTransparent is false; a transparent background is fully
            // clear black.
            graphic.color = isTransparent ? new Color(0, 0, 0, 0) : new Color(0, 0, 0, alpha);
            FillInCanvas(graphic.rectTransform);

            isNew = true;
            return newObj;
        }
    }
}
