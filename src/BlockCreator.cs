/*
 * Empty component: Start and Update do nothing.
 */
using UnityEngine;

public class BlockCreator : MonoBehaviour {
  void Start() {

  }

  void Update() {

  }
}
