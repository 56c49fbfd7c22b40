/*
 * Describes face matching built on float feature vectors. Feature turns a Base64 image into a
 * vector, and Compare scores two vectors as a float. The batch calls score a list of
 * SeetaFaceResult against one vector or image, and the live variant also takes clarity and reality
 * values. The Fr calls work with a searchable store that can be saved, loaded and cleared.
 */
using System.Collections.Generic;

namespace SyraZo
{
    public interface ISeetaFace
    {
        float[] Feature(string base64);
        float Compare(float[] source, float[] target);
        List<SeetaFaceResult> BatchCompare(List<SeetaFaceResult> source, float[] target);
        List<SeetaFaceResult> BatchCompareWithStream(List<SeetaFaceResult> source, string base64);
        List<SeetaFaceResult> BatchCompareWithLiveStream(float clarity, float reality, List<SeetaFaceResult> source, string base64);
        
        
        SeetaFaceFeature FrExtractFeature(string base64, int? featureId);
        float FrCompare(float[] source, float[] target);
        SeetaFaceMatchResult FrSearchByImage(string base64);
        bool SaveDataBase(string path);
        bool LoadDataBase(string path);
        void ClearDataBase();
    }
}
