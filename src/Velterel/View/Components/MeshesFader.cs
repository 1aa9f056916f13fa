/*
 * Fades the vertex colours of this GameObject's meshes between two colours over time, optionally
 * multiplied by each vertex's colour as first captured. The meshes and base colours are captured
 * on the first fade only. Each new fade stops the running one, so the last call wins and the
 * stopped fade's onFinish is never called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Velterel.Utils;
using Velterel.View.Utils;

namespace Velterel.View.Components
{
  public class MeshesFader : MonoBehaviour
  {
    private List<Mesh> _meshes;
    private List<Color[]> _baseColors;

    public void FadeIn(float time, Action onFinish, bool multiplyBaseColors)
    {
      FadeFromTo(ColorUtil.WhiteAlpha0, Color.white, time, onFinish, multiplyBaseColors);
    }

    public void FadeOut(float time, Action onFinish, bool multiplyBaseColors)
    {
      FadeFromTo(Color.white, ColorUtil.WhiteAlpha0, time, onFinish, multiplyBaseColors);
    }

    public void FadeFromTo(Color colorStart, Color colorEnd, float time, Action onFinish, bool multiplyBaseColors)
    {
      if (_meshes == null)
      {
        _meshes = MeshUtil.GetAllMeshesFrom(gameObject);
        _baseColors = MeshUtil.GetMeshesColors(_meshes);
      }

      StopAllCoroutines();
      StartCoroutine(FadeCoroutine(colorStart, colorEnd, time, onFinish, multiplyBaseColors));
    }

    private IEnumerator FadeCoroutine(Color colorStart, Color colorEnd, float time, Action onFinish, bool multiplyBaseColors)
    {
      float startTime = Time.time;
      while (Time.time < startTime + time)
      {
        // t grows with elapsed time. Example: with time 2, 0.5 s elapsed and a fade from black to
        // white, t is 0.25 and the colour is (0.25, 0.25, 0.25, 1).
        SetColor(Color.Lerp(colorStart, colorEnd, (Time.time - startTime) / time), multiplyBaseColors);
        yield return null;
      }

      // Sets the exact end colour, since the loop stops short of t = 1. A time of zero or less
      // skips the loop and ends here at once.
      SetColor(colorEnd, multiplyBaseColors);
      CallbackUtil.CallIfNotNull(onFinish);
    }

    private void SetColor(Color color, bool multiplyBaseColors)
    {
      for (int i = 0; i < _meshes.Count; i++)
      {
        var colors = new Color[_baseColors[i].Length];
        for (int j = 0; j < colors.Length; j++)
        {
          // Without multiplying, every vertex takes the plain colour, and the base array only
          // gives the vertex count.
          colors[j] = multiplyBaseColors ? _baseColors[i][j] * color : color;
        }
        _meshes[i].colors = colors;
      }
    }
  }
}
