/*
 * A Herder subtype that adds no members or behavior of its own.
 */
using UnityEngine;

public class TonTon : Herder {
}
