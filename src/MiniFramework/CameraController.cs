/*
 * Drives the scene camera and converts its placement to and from CameraData for level JSON. _cd
 * follows live edits through UpdateData, which skips updates while a level plays, and _saveCd is
 * the snapshot written by Mark and serialized by GetJson. SetJson applies saved data and
 * recomputes the point the camera looks at, so the towardPos setter keeps the same framing. Adatp
 * then refits the view so the saved corner bounds fit the current screen. Near and Shake, together
 * with the two small tweens, move the camera during play without changing _cd.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

namespace MiniFramework
{
    public class CameraController : MonoBehaviour
    {

        /// <summary>
        /// Added to the camera's y in each perspective Adatp call, lowering it by 0.2.
        /// </summary>
        private static readonly float offet = -0.2f;
        /// <summary>
        /// In perspective mode, Adatp fits by width below this aspect ratio and by height at or
        /// above it.
        /// </summary>
        private static readonly float designAspect = 0.55979455f;
        private static CameraController _ins;
        private Transform _trs;
        private Camera _myCamera;
        private Vector3 _towardToStartPos;

        private CameraData _cd;
        private CameraData _saveCd;

        Vector3 SourcePos;
        Vector3 TargetPos;

        private float _speed = 2f;

        public static CameraController Instanse
        {
            get
            {
                return _ins;
            }
        }

        void Awake()
        {
            _ins = this;
            _trs = transform;
            _myCamera = GetComponent<Camera>();
            _cd = new CameraData();
            _cd.cp = _trs.position;
            _cd.cr = _trs.eulerAngles;
            _cd.cv = viewField;
            _saveCd = _cd.Clone();
            // The starting local position becomes the offset that the towardPos setter adds back.
            _towardPos = Vector3.zero;
            _towardToStartPos = _trs.localPosition;

            SourcePos = _myCamera.transform.localPosition;
            TargetPos = new Vector3(0, 0, -1);
        }

        void Start()
        {
            UpdateData();
        }

        public void MoveCamera()
        {
            DOTween.To(() => _myCamera.transform.localPosition, (x) => _myCamera.transform.localPosition = x, TargetPos, 0.2f);
        }

        public void ResetCamera()
        {
            DOTween.To(() => _myCamera.transform.localPosition, (x) => _myCamera.transform.localPosition = x, SourcePos, 0.2f);
        }

        public Camera mycamera
        {
            get
            {
                return _myCamera;
            }
        }

        private Vector3 _towardPos = Vector3.zero;
        /// <summary>
        /// Moves the camera so it keeps its offset from the target. With an offset of (0,0,-10), a
        /// value of (1,0,0) gives a local position of (1,0,-10).
        /// </summary>
        public Vector3 towardPos
        {
            get
            {
                return _towardPos;
            }
            set
            {
                _towardPos = value;
                _trs.localPosition = _towardPos + _towardToStartPos;
                UpdateData();
            }
        }

        public float viewField
        {
            get
            {
                return _myCamera.orthographic ? _myCamera.orthographicSize : _myCamera.fieldOfView;
            }
            set
            {
                if (_myCamera.orthographic)
                {
                    _myCamera.orthographicSize = value;
                }
                else
                {
                    _myCamera.fieldOfView = value;
                }
                UpdateData();
            }
        }

        public void UpdateData()
        {
            // While playing, the data stays frozen, so _cd keeps the values from the last edit or
            // SetJson.
            if (ActionMap.isPlay)
                return;

            _cd.cp = _trs.localPosition;
            _cd.cr = _trs.localRotation.eulerAngles;
            _cd.cv = _myCamera.orthographic ? _myCamera.orthographicSize : _myCamera.fieldOfView;
            MsgHandle.Instance.Dispatcher(Def.Msg.UPDATE_CAMERA_TRANSFORM, _cd.cr);
        }

        /// <summary>
        /// Serializes _saveCd, not _cd, after storing in miP and maP the points where the
        /// bottom-left and top-right viewport corner rays meet the plane given by Vector3.forward
        /// and Vector3.zero. Adatp later uses these bounds to refit the view on other screen
        /// shapes.
        /// </summary>
        public string GetJson()
        {
            if (_saveCd == null)
            {
                _saveCd = _cd.Clone();
            }
            Ray r = _myCamera.ViewportPointToRay(new Vector3(0, 0, 0));
            _saveCd.miP = Utils.GetIntersectWithLineAndPlane(r.GetPoint(0), r.direction, Vector3.forward, Vector3.zero);
            Ray r1 = _myCamera.ViewportPointToRay(new Vector3(1, 1, 0));
            _saveCd.maP = Utils.GetIntersectWithLineAndPlane(r1.GetPoint(0), r1.direction, Vector3.forward, Vector3.zero);
            return JsonUtility.ToJson(_saveCd, true);
        }

        public void SetJson(CameraData d)
        {
            _trs.localPosition = d.cp;
            _trs.localEulerAngles = d.cr;
            if (_myCamera.orthographic)
            {
                _myCamera.orthographicSize = d.cv;
            }
            else
            {
                _myCamera.fieldOfView = d.cv;
            }

            // The point where the forward ray meets the plane becomes _towardPos, and the camera's
            // offset from it becomes the offset that later towardPos moves preserve.
            Vector3 toward = Utils.GetIntersectWithLineAndPlane(_trs.position, _trs.forward, Vector3.forward, Vector3.zero);
            _towardPos = toward;
            _towardToStartPos = _trs.position - toward;
            UpdateData();
            // The bounds are copied after UpdateData, which writes only the position, the rotation
            // and the view value.
            _cd.maP = d.maP;
            _cd.miP = d.miP;
        }

        public void Reset(bool isMark)
        {
            // Reset(false) reapplies _cd, which undoes Near's position and size changes.
            SetJson(isMark ? _saveCd : _cd);
        }

        public void Mark()
        {
            _saveCd = _cd.Clone();
        }

        /// <summary>
        /// Snaps to a fixed local position, then over 2 seconds eases orthographicSize down by up
        /// to 6 from _cd.cv, and calls call when the tween ends.
        /// </summary>
        public void Near(UnityAction call)
        {
            _myCamera.transform.localPosition = new Vector3(-32.7f, 0, -50);

            float percent = 0;
            var tweener = DOTween.To(() => percent, (x) => percent = x, 100, 2f).SetEase(Ease.InQuad);
            tweener.OnUpdate(() =>
            {
                UpdateTween(percent);
            });
            tweener.OnComplete(() =>
            {
                call();
            });
        }

        public void Shake()
        {
            _myCamera.DOShakePosition(1f, new Vector3(1.5f, 0, 0), 10, 90f);
        }

        void UpdateTween(float percent)
        {
            // percent runs from 0 to 100. With cv at 21.4, percent 50 gives 18.4 and percent 100
            // gives 15.4.
            _myCamera.orthographicSize = _cd.cv - 6f * percent * 0.01f;
        }

        public void Adatp()
        {
            // A zero bound means no bounds were stored, so the view is left as it is.
            if (Vector3.zero.Equals(_cd.miP) || Vector3.zero.Equals(_cd.maP))
            {
                return;
            }

            if (_myCamera.orthographic)
            {
                Vector3 viewMin = _myCamera.WorldToViewportPoint(_cd.miP);
                Vector3 viewMax = _myCamera.WorldToViewportPoint(_cd.maP);
                // Orthographic viewport width shrinks as size grows, so scaling by the current
                // span makes the bounds fill the width. A span of 0.8 gives 0.8 times the size and
                // a new span of 1.
                _myCamera.orthographicSize *= viewMax.x - viewMin.x;
            }
            else
            {
                Vector3 toward;
                float fieldRad = _myCamera.fieldOfView * 0.5f * Mathf.Deg2Rad;
                float aspect = _myCamera.aspect;

                float tan = Mathf.Tan(fieldRad);
                Vector3 localP = this.transform.localPosition;
                Vector3 to = Vector3.zero;
                // Narrower screens fit by width: a line from maP along the right frustum edge
                // direction meets the plane given by Vector3.right and the origin, and that
                // point's z becomes the camera's z. Wider screens fit by height from miP using the
                // top edge slope. Each call lowers y again, so it follows SetJson, as CreateByJson
                // does.
                if (_myCamera.aspect < designAspect)
                {
                    toward = Vector3.forward + Vector3.right * tan * aspect;
                    to = Utils.GetIntersectWithLineAndPlane(_cd.maP, toward, Vector3.right, Vector3.zero);
                    this.transform.localPosition = new Vector3(localP.x, localP.y + offet, to.z);
                }
                else
                {
                    toward = Vector3.forward + Vector3.up * tan;
                    to = Utils.GetIntersectWithLineAndPlane(_cd.miP, toward, Vector3.up, Vector3.zero);
                    this.transform.localPosition = new Vector3(localP.x, localP.y + offet, -Mathf.Abs(to.z));
                }
            }
        }
    }




    /// <summary>
    /// cp is the position, cr the Euler angles, cv the orthographic size or field of view, and miP
    /// and maP the corner bounds. Clone copies each field, and all of them are value types.
    /// </summary>
    public class CameraData
    {
        public Vector3 cp = Vector3.zero;
        public Vector3 cr = Vector3.zero;
        public float cv = 21.4f;
        public Vector3 miP = Vector3.zero;
        public Vector3 maP = Vector3.zero;

        public CameraData Clone()
        {
            return new CameraData { cp = this.cp, cr = this.cr, cv = this.cv, miP = this.miP, maP = this.maP };
        }
    }
}
