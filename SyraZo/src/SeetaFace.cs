/*
 * Data holders for face results: an identity with its feature vector and similarity, a feature
 * array with an integer ID, and a matched face ID with its similarity score.
 */
using Push.Core;

namespace SyraZo {
    public class SeetaFaceResult {
        /// <summary>
        /// 身份ID
        /// </summary>
        public string BodyID { set; get; }

        ///<summary>
        ///人脸特征向量
        ///</summary>
        public float[] Feature { set; get; }

        ///<summary>
        ///人脸相似度
        ///</summary>
        public float Similarity { set; get; }
    }

    public class SeetaFaceFeature {
        public float[] FeatureArray { set; get; }

        public int FeatureID { set; get; }
    }

    public class SeetaFaceMatchResult {
        public int FaceID { set; get; }
        public float Similarity { set; get; }
    }
}
