/*
 * A scene with no behaviour of its own beyond SceneBase.
 */
using UnityEngine;

public class Tutorial : SceneBase {
}
