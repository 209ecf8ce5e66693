/*
 * Maps between real screen pixels and a virtual portrait resolution that keeps its height fixed.
 * Points are scaled by virtual height over the camera's pixel height, then shifted by half the
 * extra or missing width so the virtual area sits centred horizontally; the Pixels overloads just
 * look up a preset width and height.
 */
using UnityEngine;

namespace Velrono.Unity.Extensions {
    public static class CameraExtensions {
        public enum Pixels {
            w320x480,
            w640x960,
            w640x1136, 
            w750x1334,
            w1080x1920,
            w768x1024,
            w1536x2048
        }

        static private void GetSize (Pixels pixels, out float width, out float height) {
            switch(pixels) {
            case Pixels.w320x480:
            // Unlisted values fall back to 320 by 480.
            default:
                width = 320;    height = 480; break;
            case Pixels.w640x960:
                width = 640;    height = 960; break;
            case Pixels.w640x1136:
                width = 640;    height = 1136; break;
            case Pixels.w750x1334:
                width = 750;    height = 1334; break;
            case Pixels.w1080x1920:
                width = 1080;   height = 1920; break;
            case Pixels.w768x1024:
                width = 768;    height = 1024; break;
            case Pixels.w1536x2048:
                width = 1536;   height = 2048; break;
            }
        }

        static private float GetMargin (Camera camera, float width, float height) {
            // Screen width in virtual units minus the virtual width; negative on screens narrower
            // than the virtual aspect.
            return camera.pixelWidth * GetRatio (camera, height) - width;
        }

        static private float GetRatio (Camera camera, float height) {
            // Uses only height, so both axes share one scale and the aspect ratio is kept.
            return height / camera.pixelHeight;
        }

        /// <summary>
        /// 스크린포인트를 (height를 720으로 설정하는가 0으로 설정하는가에 따라)스케일 포인트로...height가 720 일때의 논리적 좌표 계산시 사용...
        /// </summary>
        static public Vector2 ScreenToScalePoint (this Camera camera, Vector2 position, float height) {
            return position * GetRatio (camera, height);
        }

        static public Vector2 ScaleToScreenPoint (this Camera camera, Vector2 position, float height) {
            return position / GetRatio (camera, height);
        }

        static public Vector2 ScreenToVirtualPoint (this Camera camera, Vector2 position, float width, float height) {
            Vector2 result = camera.ScreenToScalePoint (position, height);
            float margin = GetMargin (camera, width, height);
            // Example: a 1536x2048 camera with 640x960 gives ratio 0.46875, scaled width 720 and
            // margin 80, so screen point (768, 1024) becomes (360, 480) and then (320, 480), the
            // virtual centre.
            result.x -= margin / 2;

            return result;
        }

        static public Vector2 ScreenToVirtualPoint (this Camera camera, Vector2 position, Pixels pixels) {
            float width, height;
            GetSize (pixels, out width, out height);
            return camera.ScreenToVirtualPoint (position, width, height);
        }

        static public Vector2 VirtualToScreenPoint (this Camera camera, Vector2 position, float width, float height) {
            float margin = GetMargin (camera, width, height);

            // Reverses ScreenToVirtualPoint: the half margin is added back before dividing by the
            // ratio.
            position.x += margin / 2;
            return camera.ScaleToScreenPoint(position, height);
        }

        static public Vector2 VirtualToScreenPoint (this Camera camera, Vector2 position, Pixels pixels) {
            float width, height;
            GetSize (pixels, out width, out height);
            return camera.VirtualToScreenPoint (position, width, height);
        }
    }
}
