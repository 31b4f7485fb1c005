/* Stand-in for the two kernel32 calls of src/Tool.cs, GetPrivateProfileString and WritePrivateProfileString,
 * built as libkernel32.so for Mono's DllImport("kernel32"). It reads and writes real INI files: [section]
 * and key=value lines, names matched without regard to case; backslashes in a path are folder separators. */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef struct { const char *section_end, *value, *value_end; } found;

static char *unix_path(const char *path)
{
  char *result = strdup(path), *c;
  for (c = result; *c; c++)
    if (*c == '\\')
      *c = '/';
  return result;
}

static char *read_file(const char *path)
{
  char *name = unix_path(path), *text;
  FILE *file = fopen(name, "rb");
  long length;
  free(name);
  if (!file)
    return NULL;
  fseek(file, 0, SEEK_END);
  length = ftell(file);
  rewind(file);
  text = malloc(length + 1);
  text[fread(text, 1, length, file)] = 0;
  fclose(file);
  return text;
}

static void trim(const char **begin, const char **end)
{
  while (*begin < *end && isspace((unsigned char)**begin))
    (*begin)++;
  while (*end > *begin && isspace((unsigned char)(*end)[-1]))
    (*end)--;
}

static int same(const char *begin, const char *end, const char *name)
{
  return (size_t)(end - begin) == strlen(name) && strncasecmp(begin, name, end - begin) == 0;
}

/* Finds the key in the first section of that name: its value, or else where the section's last line ends. */
static found find(const char *text, const char *section, const char *key)
{
  found result = { NULL, NULL, NULL };
  int inside = 0;
  const char *line = text;
  while (*line)
  {
    const char *end = strchr(line, '\n'), *begin = line, *last, *next;
    if (!end)
      end = line + strlen(line);
    next = *end ? end + 1 : end;
    last = end;
    trim(&begin, &last);
    if (begin < last && *begin == '[')
    {
      const char *name = begin + 1, *close = memchr(begin, ']', last - begin);
      if (inside)
        break;
      if (close)
        trim(&name, &close);
      inside = close && same(name, close, section);
      if (inside)
        result.section_end = next;
    }
    else if (inside && begin < last)
    {
      const char *equals = memchr(begin, '=', last - begin), *key_end = equals;
      result.section_end = next;
      if (equals)
      {
        trim(&begin, &key_end);
        if (same(begin, key_end, key))
        {
          result.value = equals + 1;
          result.value_end = last;
          trim(&result.value, &result.value_end);
          return result;
        }
      }
    }
    line = next;
  }
  return result;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *returned, int size, const char *path)
{
  char *text = read_file(path);
  found entry = { NULL, NULL, NULL };
  const char *value = def ? def : "";
  size_t length;
  if (text)
    entry = find(text, section, key);
  if (entry.value)
  {
    value = entry.value;
    length = entry.value_end - entry.value;
  }
  else
    length = strlen(value);
  if (size <= 0)
    length = 0;
  else
  {
    if (length > (size_t)size - 1)
      length = size - 1;
    memcpy(returned, value, length);
    returned[length] = 0;
  }
  free(text);
  return (int)length;
}

long WritePrivateProfileString(const char *section, const char *key, const char *value, const char *path)
{
  char *text = read_file(path), *name = unix_path(path);
  FILE *file;
  found entry;
  if (!text)
    text = strdup("");
  entry = find(text, section, key);
  file = fopen(name, "wb");
  free(name);
  if (!file)
  {
    free(text);
    return 0;
  }
  if (entry.value)
  {
    fwrite(text, 1, entry.value - text, file);
    fprintf(file, "%s%s", value, entry.value_end);
  }
  else if (entry.section_end)
  {
    fwrite(text, 1, entry.section_end - text, file);
    fprintf(file, "%s%s=%s\n%s", entry.section_end[-1] == '\n' ? "" : "\n", key, value, entry.section_end);
  }
  else
    fprintf(file, "%s%s[%s]\n%s=%s\n", text, *text && text[strlen(text) - 1] != '\n' ? "\n" : "", section, key, value);
  fclose(file);
  free(text);
  return 1;
}
