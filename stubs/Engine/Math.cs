// Unity エンジンの代替（スタンドイン）：ベクトル・色・数学・乱数・カーブ
using System;

namespace UnityEngine
{
    /// <summary>
    /// 2次元ベクトル
    /// </summary>
    [Serializable]
    public struct Vector2
    {
        /// <summary> x </summary>
        public float x;
        /// <summary> y </summary>
        public float y;

        /// <summary>
        /// 生成
        /// </summary>
        public Vector2(float x_, float y_)
        {
            x = x_;
            y = y_;
        }

        /// <summary>
        /// 距離
        /// </summary>
        public static float Distance(Vector2 a_, Vector2 b_)
        {
            return (float)Math.Sqrt((a_.x - b_.x) * (a_.x - b_.x) + (a_.y - b_.y) * (a_.y - b_.y));
        }

        /// <summary>
        /// 3次元へ
        /// </summary>
        public static implicit operator Vector3(Vector2 v_)
        {
            return new Vector3(v_.x, v_.y, 0);
        }

        /// <summary>
        /// 3次元から
        /// </summary>
        public static implicit operator Vector2(Vector3 v_)
        {
            return new Vector2(v_.x, v_.y);
        }
    }

    /// <summary>
    /// 3次元ベクトル
    /// </summary>
    [Serializable]
    public struct Vector3
    {
        /// <summary> x </summary>
        public float x;
        /// <summary> y </summary>
        public float y;
        /// <summary> z </summary>
        public float z;

        /// <summary>
        /// 生成
        /// </summary>
        public Vector3(float x_, float y_, float z_)
        {
            x = x_;
            y = y_;
            z = z_;
        }

        /// <summary> (0,0,0) </summary>
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        /// <summary> (1,1,1) </summary>
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }

        /// <summary>
        /// 距離
        /// </summary>
        public static float Distance(Vector3 a_, Vector3 b_)
        {
            float dx = a_.x - b_.x;
            float dy = a_.y - b_.y;
            float dz = a_.z - b_.z;
            return (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }
    }

    /// <summary>
    /// 回転（オイラー角だけを保持）
    /// </summary>
    [Serializable]
    public struct Quaternion
    {
        //! オイラー角
        private Vector3 m_euler;

        /// <summary> 無回転 </summary>
        public static Quaternion identity { get { return new Quaternion(); } }

        /// <summary>
        /// オイラー角から生成
        /// </summary>
        public static Quaternion Euler(float x_, float y_, float z_)
        {
            return new Quaternion { m_euler = new Vector3(x_, y_, z_) };
        }

        /// <summary>
        /// オイラー角
        /// </summary>
        public Vector3 eulerAngles { get { return m_euler; } }
    }

    /// <summary>
    /// 色
    /// </summary>
    [Serializable]
    public struct Color
    {
        /// <summary> 赤 </summary>
        public float r;
        /// <summary> 緑 </summary>
        public float g;
        /// <summary> 青 </summary>
        public float b;
        /// <summary> 透明度 </summary>
        public float a;

        /// <summary>
        /// 生成
        /// </summary>
        public Color(float r_, float g_, float b_, float a_)
        {
            r = r_;
            g = g_;
            b = b_;
            a = a_;
        }

        /// <summary> 白 </summary>
        public static Color white { get { return new Color(1, 1, 1, 1); } }
        /// <summary> 黒 </summary>
        public static Color black { get { return new Color(0, 0, 0, 1); } }

        internal static Color Lerp(Color a_, Color b_, float t_)
        {
            return new Color(Mathf.Lerp(a_.r, b_.r, t_), Mathf.Lerp(a_.g, b_.g, t_), Mathf.Lerp(a_.b, b_.b, t_), Mathf.Lerp(a_.a, b_.a, t_));
        }
    }

    /// <summary>
    /// 矩形
    /// </summary>
    public struct Rect
    {
        /// <summary>
        /// 生成
        /// </summary>
        public Rect(float width_, float height_)
        {
            width = width_;
            height = height_;
        }

        /// <summary> 幅 </summary>
        public float width { get; }
        /// <summary> 高さ </summary>
        public float height { get; }
    }

    /// <summary>
    /// 数学関数
    /// </summary>
    public static class Mathf
    {
        /// <summary> 範囲に収める </summary>
        public static float Clamp(float value_, float min_, float max_)
        {
            return value_ < min_ ? min_ : (value_ > max_ ? max_ : value_);
        }

        /// <summary> 範囲に収める </summary>
        public static int Clamp(int value_, int min_, int max_)
        {
            return value_ < min_ ? min_ : (value_ > max_ ? max_ : value_);
        }

        /// <summary> 0..1 に収める </summary>
        public static float Clamp01(float value_)
        {
            return Clamp(value_, 0f, 1f);
        }

        /// <summary> 線形補間（t は 0..1） </summary>
        public static float Lerp(float a_, float b_, float t_)
        {
            return a_ + (b_ - a_) * Clamp01(t_);
        }

        /// <summary> 絶対値 </summary>
        public static float Abs(float value_)
        {
            return Math.Abs(value_);
        }

        /// <summary> 切り捨て </summary>
        public static float Floor(float value_)
        {
            return (float)Math.Floor(value_);
        }

        /// <summary> 切り捨てて整数 </summary>
        public static int FloorToInt(float value_)
        {
            return (int)Math.Floor(value_);
        }
    }

    /// <summary>
    /// 乱数
    /// </summary>
    public static class Random
    {
        //! 乱数生成器
        private static System.Random s_random = new System.Random();

        /// <summary> シード設定 </summary>
        public static void InitState(int seed_)
        {
            s_random = new System.Random(seed_);
        }

        /// <summary> 整数（最大値は含まない） </summary>
        public static int Range(int min_, int max_)
        {
            return max_ <= min_ ? min_ : s_random.Next(min_, max_);
        }

        /// <summary> 実数（両端を含む） </summary>
        public static float Range(float min_, float max_)
        {
            return min_ + (float)s_random.NextDouble() * (max_ - min_);
        }
    }

    /// <summary>
    /// カーブのキー
    /// </summary>
    [Serializable]
    public struct Keyframe
    {
        /// <summary> 時間 </summary>
        public float time;
        /// <summary> 値 </summary>
        public float value;
    }

    /// <summary>
    /// カーブ（キーの間は線形）
    /// </summary>
    [Serializable]
    public class AnimationCurve
    {
        /// <summary> キー一覧 </summary>
        public Keyframe[] keys = new Keyframe[0];

        /// <summary>
        /// 時間の値
        /// </summary>
        public float Evaluate(float time_)
        {
            if (keys.Length == 0)
            {
                return 0f;
            }
            int index = Segment(keys.Length, i_ => keys[i_].time, time_, out float t);
            return index == 0 ? keys[0].value : Mathf.Lerp(keys[index - 1].value, keys[index].value, t);
        }

        //! 時間を含むキーの番号（0 なら最初のキー）と前のキーからの割合
        internal static int Segment(int count_, Func<int, float> timeOf_, float time_, out float t_)
        {
            t_ = 1f;
            if (time_ <= timeOf_(0))
            {
                return 0;
            }
            for (int i = 1; i < count_; i++)
            {
                if (time_ <= timeOf_(i))
                {
                    float span = timeOf_(i) - timeOf_(i - 1);
                    t_ = span <= 0f ? 1f : (time_ - timeOf_(i - 1)) / span;
                    return i;
                }
            }
            return count_ - 1;
        }

        internal float Length { get { return keys.Length == 0 ? 0f : keys[keys.Length - 1].time; } }
    }

    /// <summary>
    /// グラデーションのキー
    /// </summary>
    [Serializable]
    public struct GradientColorKey
    {
        /// <summary> 色 </summary>
        public Color color;
        /// <summary> 位置 </summary>
        public float time;
    }

    /// <summary>
    /// グラデーション（キーの間は線形）
    /// </summary>
    [Serializable]
    public class Gradient
    {
        /// <summary> 色キー一覧 </summary>
        public GradientColorKey[] colorKeys = new GradientColorKey[0];

        /// <summary>
        /// 位置の色
        /// </summary>
        public Color Evaluate(float time_)
        {
            if (colorKeys.Length == 0)
            {
                return Color.white;
            }
            int index = AnimationCurve.Segment(colorKeys.Length, i_ => colorKeys[i_].time, time_, out float t);
            return index == 0 ? colorKeys[0].color : Color.Lerp(colorKeys[index - 1].color, colorKeys[index].color, t);
        }
    }
}
